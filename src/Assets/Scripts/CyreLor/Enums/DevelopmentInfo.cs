namespace CyreLor
{
    /// <summary>
    /// Kinds of development or diagnostic info; None is zero, the default.
    /// </summary>
    public enum DevelopmentInfoType
    {
        None,
        Version, 
        FPS,
        Ping,
        CPUInfo, 
        GPUInfo,
        Ram
    }
}
