using System.Collections;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Holds messages (mostly page requests) until a window closes; immediate ones go out on the next frame
    /// </summary>
    public class EventsQueue : StaticBehaviour, IEventsQueue
    {
        private class QueuedEvent
        {
            public StaticType emitter;
            public Message message;
            public object[] parameters;
        }

        private readonly List<QueuedEvent> queue = new List<QueuedEvent>();
        private readonly List<QueuedEvent> immediates = new List<QueuedEvent>();

        public override StaticType StaticType => StaticType.EventsQueue;

        public void AddToQueue(StaticType emitter, Message message, bool immediate, params object[] parameters)
        {
            (immediate ? immediates : queue).Add(new QueuedEvent { emitter = emitter, message = message, parameters = parameters });
        }

        public void RemoveFromQueue(Page page)
        {
            queue.RemoveAll(item => item.message == Message.RequestPage && item.parameters.Get<Page>(0) == page);
        }

        public void SendFromQueue()
        {
            if (queue.Count == 0)
                return;

            QueuedEvent next = queue[0];
            queue.RemoveAt(0);
            StartCoroutine(Send(next));
        }

        /// <summary>
        /// The next frame: the page change that closed the window is over
        /// </summary>
        private IEnumerator Send(QueuedEvent next)
        {
            yield return null;
            next.emitter.Reaction(next.message, next.parameters);
        }

        private void Update()
        {
            foreach (QueuedEvent next in immediates.ToArray())
            {
                immediates.Remove(next);
                next.emitter.Reaction(next.message, next.parameters);
            }
        }
    }
}
