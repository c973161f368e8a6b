/*
 * Tip provider stored in StaticContainer under StaticType.Tips through SaveInstance. Start loads
 * every TipEntity from the Resources folder at TipEntitiesPath and builds a lookup by ID. It then
 * subscribes to UI messages and adds the UI instance as its own subscriber. A GetTip message from
 * UI is answered with a SendTip message carrying a random tip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class Tips : MonoBehaviour, ITips
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables
        [SerializeField]
        private string TipEntitiesPath = "Entities/Tips";
        [SerializeField]
        private TipEntity[] tips;
        private Dictionary<int, TipEntity> tipDictionary;
        #endregion
        
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.Tips; } }
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            // Clears the slot by storing null under the same type.
            StaticContainer.Set(StaticType, null);
        }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods
        #endregion

        public void Reaction(Message type, params object[] parameters)
        {
            if (type == Message.GetTip)
            {
                Debug.Log("[Tips] get new tip comand come!");
                // The reply goes through Event to this object's own subscribers, which Start
                // filled with the UI instance.
                Event(Message.SendTip, this.GetTip());
            }
        }

        public string Description { get { return $"[Tips] {name}"; } set { } }

        /// <summary>
        /// Subscriber list. The getter recreates it if it is null, while the other members use the
        /// field directly.
        /// </summary>
        private List<ISubscriber> subscribers = new List<ISubscriber>();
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

            if (subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        public ITipEntity GetTip()
        {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Length - 1 can come out. At least one tip must be loaded.
            return tips[Random.Range(0, tips.Length)];
        }

        public string GetTipText()
        {
            return GetTip().Title;
        }
        public void Init()
        {
            // Replaces any inspector-assigned tips with the assets found under the path.
            tips = Resources.LoadAll<TipEntity>(TipEntitiesPath);
            FillDictionary();
        }

        private void Start()
        {
            Init();
            // Links both ways: UI messages reach Reaction, and Event output goes to the UI
            // instance. OnDestroy removes only the UI-to-Tips link.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private void FillDictionary()
        {
            if (tipDictionary == null)
            {
                tipDictionary = new Dictionary<int, TipEntity>();
            }
            if (tips != null)
            {
                for (int i = 0; i < tips.Length; i++)
                {
                    // Only the first tip with a given ID is kept, and tips of type None are left
                    // out. With IDs 1, 1, 2 the dictionary holds two entries.
                    if (!tipDictionary.ContainsKey(tips[i].ID) && tips[i].Type != TipType.None)
                    {
                        tipDictionary.Add(tips[i].ID, tips[i]);
                    }
                }
            }
        }
    }
}
