/*
 * Whether a bonus is timed or permanent; None is zero, the default.
 */
namespace CyreLor
{
    public enum BonusType
    {
        None,
        Timer,
        Permanent
    }
}
