/*
 * Offers two tween modes, and PingPong, at zero, is the default when a field is unset.
 */
namespace CyreLor
{
    public enum TweenMode
    {
        PingPong,
        OneWay,
    }
}
