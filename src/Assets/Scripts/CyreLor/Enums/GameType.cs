namespace CyreLor
{
    /// <summary>
    /// Game types; Hiding is zero and so the default value.
    /// </summary>
    public enum GameType
    {
		Hiding,
        Cards
    }
}
