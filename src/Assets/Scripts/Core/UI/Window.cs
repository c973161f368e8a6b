/*
 * Base for UI windows: it shows and hides its own GameObject in response to page messages, and it
 * passes events on to its own list of subscribers. While playing, Start registers the window with
 * each configured sender and adds StaticType.UI as a subscriber. Initialize then hides the window
 * if hideOnStart is set. Show changes onScreen and the object's active state, positions the rect,
 * then runs AfterShow or AfterHide. Those report WindowOpened or WindowClosed, play sounds and may
 * release the next queued event. Close never hides directly; it asks StaticType.UI for
 * pageOnClose, either at once or after a coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class Window : UIBase, ISubscriber, ISender
    {
        /// <summary>
        /// With WindowType.None, AfterShow and AfterHide send no WindowOpened or WindowClosed
        /// event.
        /// </summary>
        [SerializeField] protected WindowType type = WindowType.None;
        /// <summary>
        /// Pages on which this window is visible; a SetPage for any other page hides it. Start puts
        /// Page.Base here when the list is empty.
        /// </summary>
        [SerializeField] protected List<Page> pages = new List<Page>();
        [SerializeField] private bool hideOnStart = true;
        /// <summary>
        /// Sources this window subscribes to in Start and unsubscribes from in OnDestroy.
        /// </summary>
        [SerializeField] private StaticType[] senders = null;
        /// <summary>
        /// Applied to the rect on every show, before the optional stretch to full screen.
        /// </summary>
        [SerializeField] private Vector2 anchoredPosition = default;
        [SerializeField] private bool alignToScreenSize = false;
        /// <summary>
        /// Stays false during the hide that Initialize performs, so that hide plays no soundHide
        /// and releases no queued event.
        /// </summary>
        private bool firstHideComplete = false;
        private List<ISubscriber> subscribers = new List<ISubscriber>();
        /// <summary>
        /// A negative index, such as the default -1, means no sound; only values of 0 or more are
        /// played.
        /// </summary>
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] private int soundShow = -1;
        [SerializeField, SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)] private int soundHide = -1;
        [SerializeField] private Page pageOnClose = Page.Main;
        private Coroutine closeWindowCoroutine;
        /// <summary>
        /// Starts true to match an object that begins active. The first Show(false) therefore
        /// really deactivates it, while a first Show(true) returns early and runs no AfterShow.
        /// </summary>
        protected bool onScreen = true;

        public virtual string Description
        {
            get => "[Window] " + rectTransform.GetName();
            set => name = value;
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            // Visibility is decided by membership: if the requested page is in pages the window
            // shows, otherwise it hides, with the same parameters passed on.
            if (message == Message.SetPage)
            {
                Page page = parameters.Get<Page>(0);
                Show(pages.Contains(page), parameters);
            }
        }

        #region ISender

        public List<ISubscriber> Subscribers
        {
            get
            {
                // Recreates the list if serialization or other code left it null.
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Adding the same subscriber twice has no effect, so repeated registration still sends
            // one Reaction per Event.
            if (!subscribers.Contains(subscriber))
                subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }

        protected virtual void Start()
        {
            if (senders == null || senders.Length == 0)
            {
                // A missing or empty array becomes one default-valued entry, so the registration
                // loop below still runs once.
                senders = new StaticType[1];
            }
            // Initialize runs only in play mode, so the hide-on-start never happens in the editor.
            if (Application.isPlaying)
                Initialize();
            if (Application.isPlaying)
            {
                for (int i = 0; i < senders.Length; i++)
                {
                    senders[i].AddSubscriber(this);
                    Debug.LogFormat("Sender '{0}' add window '{1}'", senders[i], name);
                }
                // Events sent by this window reach the UI instance through the base subscriber
                // list.
                AddSubscriber(StaticType.UI.Instance());
            }

            // This runs after Initialize, so an empty pages list is filled only after the first
            // hide.
            if (pages == null || pages.Count == 0)
                pages = new List<Page>() { Page.Base };
        }

        protected virtual void OnDestroy()
        {
            if (Application.isPlaying)
                for (int i = 0; i < senders.Length; i++)
                {
                    senders[i].RemoveSubscriber(this);
                }
        }

        private void OnDisable()
        {
        }

        private void Update()
        {
            // Unity calls Update only on active objects, and Show toggles the object's active
            // state, so only windows currently shown react to Escape. While a tutorial is in
            // progress and not completed, Escape is ignored.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (DataTutorial == null || DataTutorial.IsCompleted)
                    Close();
            }
        }
        #endregion

        protected virtual void Initialize()
        {
            // This hide happens while firstHideComplete is still false, so AfterHide skips the
            // hide sound and the event queue. If hideOnStart is false, the window stays visible
            // with onScreen true.
            if (hideOnStart)
                Show(false);
            firstHideComplete = true;
        }

        public virtual void Show(bool show, params object[] parameters)
        {
            // A repeated request for the current state returns here, so AfterShow and AfterHide
            // run once per actual change.
            if (onScreen == show)
                return;
            onScreen = show;
            gameObject.SetActive(show);
            if (show)
            {
                // Reapplied on every show, so any movement made while the window was visible is
                // undone.
                rectTransform.anchoredPosition = anchoredPosition;
                if (alignToScreenSize)
                {
                    // Anchors spanning the whole parent with zero sizeDelta make the rect fill its
                    // parent exactly.
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.sizeDelta = Vector2.zero;
                }
                AfterShow(parameters);
            }
            else
                AfterHide(parameters);
        }

        protected virtual void AfterShow(params object[] parameters)
        {
            if (type != WindowType.None)
                StaticType.UI.Event(Message.WindowOpened, type);
            if (soundShow >= 0)
                StaticType.Sounds.Instance<ISounds>().Play(soundShow);
        }

        protected virtual void AfterHide(params object[] parameters)
        {
            if (type != WindowType.None)
                StaticType.UI.Event(Message.WindowClosed, type);
            // The next queued event is released only after the initial hide, and only when the
            // hide carried no parameters or its Page parameter equals pageOnClose. For example,
            // with pageOnClose Main, a hide caused by SetPage(Main) releases it, but one caused by
            // SetPage(Battle) does not.
            if (StaticType.EventsQueue.Exists() && firstHideComplete && (parameters.Length == 0 || parameters.Get<Page>(0) == pageOnClose))
                StaticType.EventsQueue.Instance<IEventsQueue>().SendFromQueue();
            if (soundHide >= 0 && firstHideComplete)
                StaticType.Sounds.Instance<ISounds>().Play(soundHide);
        }

        public virtual void Close(float timeout = -1f)
        {
            // A new Close replaces any pending delayed close, so only the latest timeout takes
            // effect.
            if (closeWindowCoroutine != null)
            {
                StopCoroutine(closeWindowCoroutine);
                closeWindowCoroutine = null;
            }
            // A timeout of zero or less, including the default -1, requests pageOnClose at once;
            // otherwise OnTimeoutClose requests it after that many seconds.
            if (timeout <= 0f)
                StaticType.UI.Reaction(Message.RequestPage, pageOnClose);
            else
                closeWindowCoroutine = StartCoroutine(OnTimeoutClose(timeout));
        }

        private IEnumerator OnTimeoutClose(float time)
        {
            yield return new WaitForSeconds(time);
            StaticType.UI.Reaction(Message.RequestPage, pageOnClose);
        }
    }
}
