namespace CyreLor
{
    /// <summary>
    /// Match modes Solo, Duet and Squad; Solo is the zero default.
    /// </summary>
    public enum GameMode
    {
        Solo,
        Duet,
        Squad
    }
}
