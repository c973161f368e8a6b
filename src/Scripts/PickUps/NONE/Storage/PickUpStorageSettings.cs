/*
 * Serves pickup settings by name, loading each one from the JSON parser on first request and
 * caching it in a dictionary. On Awake the component registers itself in StaticContainer under
 * PickUpStorage and survives scene loads; OnDestroy clears that slot and unsubscribes from the UI
 * entry. When createSettings is set, Start writes every inspector-assigned setting out through the
 * parser, and subscribers receive Event calls in insertion order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{

    public class PickUpStorage : MonoBehaviour, IPickUpStorage
    {
        [SerializeField] List<PickUpSettings> settings;

        /// <summary>
        /// Starts empty and is not seeded from settings, so even inspector-assigned entries are
        /// fetched from the parser on their first GetSettings call.
        /// </summary>
        Dictionary<string, PickUpSettings> dictionary;
        Dictionary<string, PickUpSettings> Dictionary
        {
            get
            {
                if (dictionary == null)
                    dictionary = new Dictionary<string,PickUpSettings>();

                return dictionary;
            }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                // A null subscriber is rejected with an error, and one already in the list is
                // ignored, so each subscriber appears once.
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }

            if (Subscribers.Contains(subscriber))
                return;
            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }


        public string Description
        {
            get
            {
                return "[PickUpStorage] " + name;
            }
            set
            {
                // Assigning renames the GameObject itself; the getter reads the name back with a
                // prefix.
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.PickUpStorage; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        void Awake()
        {
            SaveInstance();            
            DontDestroyOnLoad(this);
        }

        void OnDestroy()
        {
            DeleteInstance();
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }

        [SerializeField]
        bool createSettings = true;
        void Start()
        {
            if (createSettings)
            for (int i = 0; i < settings.Count; i++)
                ExtensionsBase.Instance<IJsonParcer>(StaticType.JsonParcer).SaveData(settings[i], AssetBundleType.PickUps, settings[i].Name);
        }

        public IPickUpSettings GetSettings(string name)
        {
            PickUpSettings findedSettings = null;
            if (!Dictionary.TryGetValue(name, out findedSettings))
            {
                // On a miss the parsed result is appended to settings and stored in the cache, so
                // a second call for the same name skips the parser.
                findedSettings = ExtensionsBase.Instance<IJsonParcer>(StaticType.JsonParcer).GetData<PickUpSettings>(AssetBundleType.PickUps, name);
                settings.Add(findedSettings);
                Dictionary[name] = findedSettings;
            }
            return findedSettings;
        }
    }
}
