namespace CyreLor
{
    /// <summary>
    /// Phases of a button input; Down is zero and so the default.
    /// </summary>
    public enum ButtonMode
    {
        Down,
        Press,
        Up
    }
}
