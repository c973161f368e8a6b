/*
 * Console service that reports whether debug mode is on.
 */
namespace CyreLor
{
    public interface IConsole : IStatic 
    {
        bool DebugOn { get; }
    }
}
