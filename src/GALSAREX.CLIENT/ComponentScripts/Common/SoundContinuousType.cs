/*
 * Holds a single member, None, at zero, so it is the only named value of this type.
 */
namespace CyreLor
{
    public enum SoundContinuousType
    {
        None,
    }
}
