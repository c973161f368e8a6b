/*
 * Build details: app and network versions plus platform type and name.
 */
namespace CyreLor
{
    public interface IDevelopmentInfo : IStatic
    {
        string NetVersion { get; }
        string Version { get; }
        PlatformType PlatformType { get; }
        string Platform { get; }
    }
}
