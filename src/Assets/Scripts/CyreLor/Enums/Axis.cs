/*
 * Input axes for movement, mouse motion and scroll; Horizontal is zero.
 */
namespace CyreLor
{
    public enum Axis
    {
        Horizontal,
        Vertical,
        Mouse_X,
        Mouse_Y,
        Mouse_Scroll
    }
}
