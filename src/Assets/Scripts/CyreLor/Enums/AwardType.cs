/*
 * Award kinds; None is zero and so the default value.
 */
namespace CyreLor
{
    public enum AwardType
    {
        None,
        Type1,
        Type2
    }
}
