namespace CyreLor
{
    /// <summary>
    /// Destruction categories; None is zero and so the default value.
    /// </summary>
    public enum DestroyType
    {
        None,
        CrashableObject,
        HPSystem, 
        Animator
    }
}
