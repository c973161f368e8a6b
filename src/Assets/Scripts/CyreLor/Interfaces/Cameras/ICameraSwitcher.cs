/*
 * Keeps the set of ICamera instances available for switching.
 */
namespace CyreLor
{
    public interface ICameraSwitcher : IStatic
    {
        void AddCamera(ICamera camera);
        void RemoveCamera(ICamera camera);
    }
}
