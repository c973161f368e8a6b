/*
 * Boost icon kinds; None is zero and so the default value.
 */
namespace CyreLor
{
    public enum BoostIconType
    {
        None,
        TimeLap,
        TimeMoney
    }
}
