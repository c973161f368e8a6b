/*
 * Lists the weapon changing kinds, where None is zero and Rank is four.
 */
namespace CyreLor
{
    public enum WeaponChangingType
    {
        None,
        Drop,
        Stack,
        Button,
        Rank,
    }
}
