/*
 * Lists three text parameters, and Color, at zero, is the default when a field is unset.
 */
namespace CyreLor
{
    public enum TextParameter
    {
        Color,
        Size,
        Style,
    }
}
