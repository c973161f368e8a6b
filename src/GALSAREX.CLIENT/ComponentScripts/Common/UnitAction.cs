/*
 * Numbers the unit actions implicitly, from Moved at zero to GeneratedGold at six.
 */
namespace CyreLor
{
    public enum UnitAction
    {
        Moved,
        Merged,
        Bought,
        BoughtFast,
        Generated,
        Removed,
        GeneratedGold,
    }
}
