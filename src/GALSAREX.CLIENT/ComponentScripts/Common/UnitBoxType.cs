/*
 * Lists three unit box kinds, and Usual, at zero, is the default when a field is unset.
 */
namespace CyreLor
{
    public enum UnitBoxType
    {
        Usual,
        Shop,
        Gold,
    }
}
