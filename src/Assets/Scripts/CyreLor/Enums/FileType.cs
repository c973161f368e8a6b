namespace CyreLor
{
    /// <summary>
    /// Kinds of stored file used by IFiles; None is zero, the default.
    /// </summary>
    public enum FileType
    {
        None,
        Profile,
        Localization
    }
}
