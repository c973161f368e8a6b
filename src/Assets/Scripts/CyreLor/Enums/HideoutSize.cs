namespace CyreLor
{
    /// <summary>
    /// Hideout sizes from smallest to biggest; Small is zero, the default.
    /// </summary>
    public enum HideoutSize
    {
        Small,
        Medium,
        Big
    }
}
