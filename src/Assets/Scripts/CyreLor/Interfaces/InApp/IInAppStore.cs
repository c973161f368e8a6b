/*
 * Empty interface extending IStatic, adding no members of its own.
 */
namespace CyreLor
{
    public interface IInAppStore : IStatic
    {
    }
}
