/*
 * Sets None to minus one, so Weapon takes zero and is the default for an unset field.
 */
namespace CyreLor
{
    public enum TipType
    {
        None = -1,
        Weapon,
        Map,
        Ability,
        Shop,
    }
}
