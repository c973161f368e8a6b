/*
 * Registry of crashables that handles destroy requests and received destroy notices by id.
 */
namespace CyreLor
{
    public interface ICrashableContainer : IStatic
    {
        void AddCrashableObject(ICrashable obj);
        bool DestroyRequest(int id);
        void DestroyReceive(int id);
    }
}
