/*
 * Carries out the use of an interactive. At Start it takes the PhotonView ID if there is one,
 * finds the IInteractiveBehaviour on the same object, registers with the container and subscribes
 * to that interactive. Use sets the animator integer parameter to 1 and, with oneTime set, removes
 * the interactive and this reactor from the container. It then reports the use with the reactor ID
 * and player ID. Subclasses override Use to add or replace these steps.
 */
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveReactor : MonoBehaviour, IInteractiveReactor, ISubscriber
    {
        [SerializeField]
        private int id = 0;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string parameter = "State";

        /// <summary>
        /// Looked up in Start only when not already set.
        /// </summary>
        protected IInteractiveBehaviour interactive;

        [SerializeField]
        protected bool oneTime;

        #region IIntareactReactor

        public bool OneTime { get { return oneTime; } set { oneTime = value; } }

        public int ID { get { return id; } set { id = value; } }
        public string Name { get { return name; } }

        #endregion
        #region IDescriptionable

        public string Description
        {
            get { return "[InteractiveReactor] " + name; }
            set { name = value; }
        }

        #endregion IDescriptionable

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Use:
                    {
                        Use(parameters.Get<int>(0));
                        break;
                    }
            }
        }

        private void Start()
        {
            PhotonView photonView = GetComponent<PhotonView>();
            if (photonView != null)
            {
                this.id = photonView.viewID;
            }

            if (this.interactive == null)
            {
                this.interactive = GetComponent<IInteractiveBehaviour>();
            }

            //добавление реактора в контейнер
            StaticType.InteractiveContainer.Instance<IInteractiveContainer>().AddReactor(this);
            // From here on, Reaction handles messages sent by the interactive, such as Use.
            interactive.AddSubscriber(this);
        }

        public virtual void Use(int playerId)
        {
            if (animator != null)
            {
                // Sets the parameter to 1; nothing in this class sets it back.
                animator.SetInteger(parameter, 1);
            }

            // One-time reactors leave the container before the use is reported, so they are no
            // longer highlighted or routed to.
            if (oneTime)
            {
                StaticType.InteractiveContainer.Instance<IInteractiveContainer>().RemoveInteractive(this.interactive);
                StaticType.InteractiveContainer.Instance<IInteractiveContainer>().RemoveReactor(this);
            }

            StaticType.InteractiveContainer.Instance<IInteractiveContainer>().UsedReactor(id, playerId);
        }
    }
}
