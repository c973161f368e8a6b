/*
 * Gives unit states explicit values, so Hidden, at zero, is the default for an unset field.
 */
namespace CyreLor
{
    public enum UnitState
    {
        Hidden = 0,
        Normal = 1,
        Busy = 2,
    }
}
