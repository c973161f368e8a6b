namespace CyreLor
{
    /// <summary>
    /// Hands animation clips; None is -1, so Reload is 0 and ReloadEmpty is 5.
    /// </summary>
    public enum HandsAnimationType
    {
        None = -1,
        Reload,
        ReloadShell,
        Fire,
        Take,
        Idle,
        ReloadEmpty
    }
}
