/*
 * Empty interface extending ISubscriber, adding no members of its own.
 */
namespace CyreLor
{
    public interface ICustomizer : ISubscriber
    {
    }
}
