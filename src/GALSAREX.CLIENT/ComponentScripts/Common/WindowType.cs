/*
 * Names the window kinds, where None is zero and Result is four.
 */
namespace CyreLor
{
    public enum WindowType
    {
        None,
        Settings,
        Menu,
        Indicators,
        Result,
    }
}
