namespace CyreLor
{
    /// <summary>
    /// Two control schemes, Absolute and Relative; Absolute is the zero default.
    /// </summary>
    public enum ControlType
    {
        Absolute,
        Relative
    }
}
