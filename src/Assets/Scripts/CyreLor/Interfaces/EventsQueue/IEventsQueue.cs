/*
 * Queues messages from an emitter with parameters, removes them by page, and sends queued ones.
 */
namespace CyreLor
{
    public interface IEventsQueue : IStatic
    {
        void AddToQueue(StaticType emitter, Message message, bool immediate, params object[] parameters);
        void RemoveFromQueue(Page page);
        void SendFromQueue();
    }
}
