/*
 * Loads and instantiates models in response to messages and announces the result. When a message
 * equal to the configured Message arrives, it reads an IWeaponEntity from the parameters. It then
 * loads the prefab from Resources at a path built from the models path, the entity's slot and its
 * prefab base, instantiates it under root, and sends ModelInstantiated to its own subscribers.
 * Subclasses override SetModel and InstantiateModel to place models at specific points. It
 * remembers the senders it joined so it can rejoin on enable and leave on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ModelSwitcher : MonoBehaviour, ISubscriber, ISender
    {
        /// <summary>
        /// Parent for spawned models. If unset, it becomes this object's transform on the first
        /// SetModel.
        /// </summary>
        [SerializeField] protected Transform root;
        [SerializeField] private string modelsPath = "Models/Units/";
        [SerializeField] private Message message = Message.None;
        /// <summary>
        /// Filled only by InstantiateModels, which Start calls when Message is HeroChase.
        /// </summary>
        protected Model[] models;
        /// <summary>
        /// Senders this object has subscribed to, kept so OnEnable and OnDestroy can re-add and
        /// remove the subscription.
        /// </summary>
        private List<ISender> senders;
        private IPrefabEntity currentEntity;

        #region ISender

        private List<ISubscriber> subscribers;

        public string Path
        {
            get
            {
                return modelsPath;
            }
            set
            {
                modelsPath = value;
            }
        }

        public Transform Root
        {
            get
            {
                return root;
            }
            set
            {
                root = value;
            }
        }

        public Message Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        public void SetSender(ISender sender)
        {
            if (senders == null)
            {
                senders = new List<ISender>();
            }

            // A sender already in the list is skipped, so this method calls AddSubscriber on it
            // only once.
            if (senders.Contains(sender))
            {
                return;
            }

            senders.Add(sender);
            sender.AddSubscriber(this);
        }

        #endregion

        #region ISubscriber

        public string Description
        {
            get { return "[ModelSwitcher] " + name; }
            set { name = value; }
        }

        /// <summary>
        /// The parameter message shadows the Message property. The switch and Check use the
        /// incoming one, and Check compares it with the configured property.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SignIn:
                case Message.SetPage:
                    // A SignIn or SetPage with Page.Base as the first parameter re-enables this
                    // object, undoing the hide done in Start.
                    if (parameters.Get<Page>(0) == Page.Base)
                    {
                        gameObject.SetActive(true);
                    }
                    break;
            }

            if (Check(message, parameters))
            {
                // ModelInstantiated is sent even when SetModel returns null, so subscribers must
                // handle a null model.
                Event(Message.ModelInstantiated, SetModel(parameters));
            }
        }

        #endregion

        #region ISender

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }

            // Null and duplicate subscribers are ignored, so each one receives an event at most
            // once.
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            // Subscribers are called in the order they were added.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion

        protected virtual bool Check(Message message, object[] parameters)
        {
            // Subclasses can override this to widen or narrow which messages trigger a load.
            if (message != Message)
            {
                return false;
            }

            return true;
        }

        protected virtual Model SetModel(params object[] parameters)
        {
            if (root == null)
            {
                root = transform;
            }

            IWeaponEntity entity = parameters.Get<IWeaponEntity>(0);

            if (entity == null)
            {
                return null;
            }

            return InstantiateModel(entity);
        }

        protected virtual Model InstantiateModel(IWeaponEntity entity)
        {
            // With modelsPath "Units", slot S and prefab base P, the path is "Units/S/P".
            string path = string.Format("{0}/{1}/{2}", modelsPath, entity.Slot, entity.PrefabBase);
            Model model = Resources.Load<Model>(path);

            // A missing prefab is logged and null is returned, which Reaction still broadcasts.
            if (model == null)
            {
                Debug.LogErrorFormat("Model '{0}' is not found!", path);
                return null;
            }

            return InstantiateModel(model);
        }

        protected virtual void InstantiateModels()
        {
            // Runs once: after the first call, models is set and later calls return at once.
            if (models != null)
            {
                return;
            }
            Model[] all = Resources.LoadAll<Model>(modelsPath);
            Debug.Log(name + " models is null, load from " + all.Length, this);
            models = new Model[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                models[i] = InstantiateModel(all[i]);
            }
        }

        protected virtual Model InstantiateModel(Model model)
        {
            Model result = Instantiate(model);
            // Parenting with false keeps the prefab's local transform values relative to root.
            result.transform.SetParent(root, false);
            return result;
        }

        protected virtual void Start()
        {
            // Switchers listening for HeroChase preload every model and start hidden unless the UI
            // is on the base page.
            if (Message == Message.HeroChase)
            {
                InstantiateModels();

                if (StaticType.UI.Instance<IUI>().CurrentPage != Page.Base)
                {
                    gameObject.SetActive(false);
                }
            }

            if (GetComponentInChildren<IIKController>() != null)
            {
                // GetComponentInChildren also finds a controller on this object itself.
                AddSubscriber(GetComponentInChildren<IIKController>());
            }

            SetSender(StaticType.UI.Instance());
        }

        private void OnEnable()
        {
            // Unity calls OnEnable before Start, so on the first enable senders is still null.
            // Only later re-enables re-subscribe.
            if (senders == null)
            {
                return;
            }

            for (int i = 0; i < senders.Count; i++)
            {
                senders[i].AddSubscriber(this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (senders == null)
            {
                return;
            }
            for (int i = 0; i < senders.Count; i++)
            {
                // Null entries in the sender list are skipped.
                if (senders[i] == null)
                {
                    continue;
                }

                senders[i].RemoveSubscriber(this);
            }
        }
    }
}
