/*
 * Defines TweenParameter with four members, from Scale at zero through EulerAngles at three.
 */
namespace CyreLor
{
    public enum TweenParameter
    {
        Scale,
        Rotation,
        Position,
        EulerAngles,
    }
}
