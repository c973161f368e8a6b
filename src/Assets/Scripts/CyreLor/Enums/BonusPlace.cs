/*
 * Places a bonus can belong to; None is zero and the default.
 */
namespace CyreLor
{
    public enum BonusPlace
    {
        None,
        Shop,
        Boosts,
        InApp,
        Sale
    }
}
