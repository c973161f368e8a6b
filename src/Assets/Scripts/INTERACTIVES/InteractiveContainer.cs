/*
 * Tracks interactives the local player can reach and the reactors that carry out their use,
 * registers itself in StaticContainer and is kept across scene loads. Each frame, Update finds the
 * nearest registered interactive within interactiveDistance of the controller transform,
 * highlights it as current and notifies subscribers with SetCurrentInteract. A Use button press
 * calls Use on the current interactive with the local Photon player ID. Reactors report uses
 * through UsedReactor, which broadcasts a UsedReactor message, and incoming UsedReactor messages
 * are routed to the reactor with the matching ID. The controller comes from a Choose message or
 * from the game manager at Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveContainer : MonoBehaviour, IInteractiveContainer, IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Interactives farther than this from the controller are never highlighted.
        /// </summary>
        [SerializeField]
        private float interactiveDistance = 4.0f;

        /// <summary>
        /// Created on first access so callers never get a null list.
        /// </summary>
        private List<IInteractiveBehaviour> Interactives
        {
            get
            {
                if (interactives == null) interactives = new List<IInteractiveBehaviour>();
                return interactives;
            }
        }

        /// <summary>
        /// While locked, Update keeps the current highlight even when the player moves away.
        /// </summary>
        public void LockCurrent(bool value)
        {
            lockCurrent = value;
        }

        private List<IInteractiveBehaviour> interactives;//набор интерактивов с которыми можно взаимодействовать
        /// <summary>
        /// Counter for the IDs that AddReactor assigns; it starts at -1 so the first reactor gets
        /// 0.
        /// </summary>
        private int lastInteractiveId = -1;

        #region ISender

        private List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null) subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        /// <summary>
        /// A null subscriber is logged and ignored, and one already present is not added twice.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", this.Description);
                return;
            }

            if (Subscribers.Contains(subscriber)) return;

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Subscribers are called in the order they were added.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        #region IStatic

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.InteractiveContainer;
        /// <summary>
        /// Makes this object the InteractiveContainer entry; DeleteInstance clears that entry in
        /// OnDestroy.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        #endregion

        #region IDescriptionable

        public string Description
        {
            get { return "[InteractiveContainer] " + name; }
            set { name = value; }
        }

        #endregion IDescriptionable

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Choose:
                    SetController(parameters.Get<Transform>(0));
                    break;

                case Message.Button:
                    {
                        // Only the Down mode counts, so holding or releasing the key does not use
                        // anything again.
                        if (parameters.Get<ButtonMode>(0) != ButtonMode.Down) break;

                        ButtonKey key = parameters.Get<ButtonKey>(0);

                        if (key == ButtonKey.Use && current != null)
                        {
                            // Passes the local Photon player ID so the use can be attributed to
                            // this player.
                            current.Use(PhotonNetwork.player.ID);
                        }
                        break;
                    }
                case Message.UsedReactor:
                    {
                        IInteractiveReactor reactor = null;

                        // The first int is the reactor ID and the second the player ID, the same
                        // order UsedReactor sends them in.
                        if (reactors.TryGetValue(parameters.Get<int>(0), out reactor))
                        {
                            reactor.Use(parameters.Get<int>(1));
                        }
                        break;
                    }
            }
        }

        private void Awake()
        {
            // Kept across scene loads and registered in Awake, so objects using it from their
            // Start can find it.
            DontDestroyOnLoad(this);
            this.SaveInstance();
        }

        private void OnDestroy()
        {
            this.DeleteInstance();

            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }

        private void Start()
        {
            StaticType.Input.AddSubscriber(this);
            StaticType.GameManager.AddSubscriber(this);
            StaticType.Master.AddSubscriber(this);

            // Takes the current player's transform when the game manager already exists; otherwise
            // a later Choose message supplies it.
            if (StaticType.GameManager.Exists())
                SetController(StaticType.GameManager.Instance<IGameManager>().CurrentTransform);

            // Master is both a source this container listens to and a subscriber to its events.
            AddSubscriber(StaticType.Master.Instance());
        }

        /// <summary>
        /// Интерактив использовали
        /// </summary>
        /// <param name="id"></param>
        public void UsedReactor(int id, int playerId)
        {
            // Broadcast to every subscriber, including Master added in Start.
            Event(Message.UsedReactor, id, playerId);
        }

        //сетит контроллер перемещения в текущего игрока
        private void SetController(Transform controller)
        {
            // A null transform keeps the previous controller.
            if (controller == null) return;

            this.controller = controller;
        }

        /// <summary>
        /// Удалить интеррактив из списка
        /// </summary>
        /// <param name="interactive"></param>
        public void RemoveInteractive(IInteractiveBehaviour interactive)
        {
            //есть подсвеченный который пропал
            if (interactive == current)
            {
                // Clearing the highlight first turns off its highlight and sends an empty
                // SetCurrentInteract before the item leaves the list.
                SetNewHighlighted(null);
            }

            Interactives.Remove(interactive);
            Debug.LogFormat(this, "Remove interactive: [{0}] now: [{1}]", (interactive == null ? "NULL" : interactive.Name).FormatString("color:green"), Interactives.Count.ToString().FormatString("color:white"));
        }

        public void RemoveReactor(IInteractiveReactor reactor)
        {
            reactors.Remove(reactor.ID);
        }

        /// <summary>
        /// Добавить реактор интеррактива
        /// </summary>
        /// <param name="reactor"></param>
        public void AddReactor(IInteractiveReactor reactor)
        {
            if (reactors == null)
            {
                reactors = new Dictionary<int, IInteractiveReactor>();
            }

            // IDs grow by one per call, so three reactors get 0, 1 and 2; any ID the reactor had
            // before is overwritten.
            lastInteractiveId++;
            reactor.ID = lastInteractiveId;

            if (reactors.ContainsKey(reactor.ID))
            {
                Debug.LogError("Reactors already contains: " + reactor.ID + "; " + reactor.Name);
                return;
            }

            reactors.Add(reactor.ID, reactor);
        }


        /// <summary>
        /// Добавить интеррактив для текущего игрока
        /// </summary>
        /// <param name="interactive"></param>
        public void AddInteractive(IInteractiveBehaviour interactive)
        {
            // Duplicates are not checked, so an interactive added twice stays listed until it is
            // removed twice.
            Interactives.Add(interactive);
            Debug.LogFormat(this, "Add interactive: [{0}] now: [{1}]", (interactive == null ? "NULL" : interactive.Name).FormatString("color:green"), Interactives.Count.ToString().FormatString("color:white"));
        }

        private bool lockCurrent = false;
        private Transform controller;
        private Dictionary<int, IInteractiveReactor> reactors;
        private IInteractiveBehaviour current;

        /// <summary>
        /// Skipped while locked or before a controller is known; otherwise the nearest interactive
        /// in range, or null, becomes current every frame.
        /// </summary>
        private void Update()
        {
            if (lockCurrent) return;

            if (controller == null) return;

            var near = GetNear(controller.position); //интерактив возле игрока

            SetNewHighlighted(near);

        }

        private void SetNewHighlighted(IInteractiveBehaviour ib)
        {
            // The same object again does nothing, so the per-frame call only logs and notifies on
            // a change.
            if (ib == current) return;

            Debug.LogFormat(this, "Set New: [{0}] was: [{1}]", 
                (ib == null ? "NULL" : ib.Name).FormatString("color:green"),
                (current == null ? "NULL" : current.Name).FormatString("color:yellow"));

            if (current != null) { current.SetHighlighted(false); }

            this.current = ib;

            if (this.current != null)
            {
                this.current.SetHighlighted(true);
                // Subscribers get the transform of the new current; with no current the message
                // carries no parameters.
                Event(Message.SetCurrentInteract, this.current.Transform);
            }
            else
            {
                Event(Message.SetCurrentInteract);
            }
        }

        /// <summary>
        /// Интерактив возле точки
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private IInteractiveBehaviour GetNear(Vector3 point)
        {
            if (Interactives == null || Interactives.Count == 0) return null;

            // Linear scan that keeps the smallest distance; on a tie the earlier item in the list
            // wins.
            IInteractiveBehaviour result = Interactives[0];

            float dist = Vector3.Distance(point, Interactives[0].Transform.position);

            for (int i = 1; i < Interactives.Count; i++)
            {
                float current = Vector3.Distance(point, Interactives[i].Transform.position);

                if (current < dist)
                {
                    dist = current;
                    result = Interactives[i];
                }
            }

            // Example: with interactiveDistance 4, a nearest item at 4.0 is returned; at 4.5 the
            // result is null and the highlight clears.
            if (dist > interactiveDistance)
            {
                return null;
            }

            return result;
        }

    }
}
