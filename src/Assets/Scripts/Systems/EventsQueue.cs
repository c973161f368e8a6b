using System.Collections;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Holds messages (mostly page requests) until a window closes; immediate ones go out on the next frame.
    /// One at a time: while the window of a sent page request is open, the rest wait for it to close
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
        private bool sent;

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
            sent = false;
            if (immediates.Count > 0 || queue.Count == 0)
                return;

            QueuedEvent next = queue[0];
            queue.RemoveAt(0);
            sent = next.message == Message.RequestPage;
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
            if (sent || immediates.Count == 0)
                return;

            QueuedEvent next = immediates[0];
            immediates.RemoveAt(0);
            sent = next.message == Message.RequestPage;
            next.emitter.Reaction(next.message, next.parameters);
        }
    }
}
