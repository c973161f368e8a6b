/*
 * Keeps the player profile as five data collections (resources, strings, purchases, bools, longs),
 * loads them at startup and batches their saving. Start subscribes to the Files static, reports
 * loading progress 0 to the UI and starts two coroutines. Waiter either rebuilds every collection
 * from the profile file or loads each collection in turn through LoadingRoutine; it then hooks
 * change events, marks the profile dirty and tells the UI to start login. A change only sets the
 * changed flag, and SaveCoroutine writes every collection on its next 10-second tick; purchases
 * also write at once. On quit a dirty profile is serialized into the profile file that Waiter
 * reads on the next start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
    /// <summary>
    /// Registers as the ProfileCommon static and answers data lookups by ReferenceType for other
    /// statics.
    /// </summary>
    public class ProfileBase: StaticBehaviour, IProfileCommon
    {
        /// <summary>
        /// Top-level keys of Serialize that GetJSONValues drops; with the base keys this leaves
        /// only resources, strings, purchases and any keys a subclass adds.
        /// </summary>
        [SerializeField] private List<string> ignoreKeys = new List<string>
        {
            "actions",
            "timeWarps",
            "roulettes",
            "features",
            "randomBonuses",
            "timeBonuses",
            "tops",
            "longs",
            "bools"
        };

        /// <summary>
        /// Dirty flag: Save sets it, SaveImmediate clears it, and SaveCoroutine and
        /// OnApplicationQuit read it.
        /// </summary>
        private bool                    changed         = false;
        /// <summary>
        /// Handle to the running Waiter so that Waiter can stop itself and clear it when done.
        /// </summary>
        private Coroutine               waiter          = null;
        
        private DataResources           resources       = new DataResources();
        private DataStrings             strings         = new DataStrings();
        private DataPurchases           purchases       = new DataPurchases();
        private DataBools               bools           = new DataBools();
        private DataLongs               longs           = new DataLongs();

        /// <summary>
        /// Cached result of GetCollections, built on first use of Collections; its order sets the
        /// load order and the progress steps.
        /// </summary>
        private List<DataCollection>    collections     = null;
        protected virtual List<DataCollection> Collections
        {
            get
            {
                if (collections == null)
                {
                    collections = GetCollections();
                }

                return collections;
            }
        }
        protected virtual List<DataCollection> GetCollections()
        {
            return new List<DataCollection>
            {
                resources,
                strings,
                purchases,
                bools,
                longs
            };
        }
        
        public override StaticType StaticType => CyreLor.StaticType.ProfileCommon;
        /// <summary>
        /// The cast through object lets any T compile; if the field is not a T, as returns null,
        /// and a type outside these five cases returns null as well.
        /// </summary>
        public virtual T GetDatas<T>(ReferenceType type) where T: DataCollection
        {
            switch (type)
            {
                case ReferenceType.Resources:
                    return (object)resources as T;
                case ReferenceType.Strings:
                    return (object)strings as T;                
                case ReferenceType.Purchases:
                    return (object)purchases as T;
                case ReferenceType.Bools:
                    return (object)bools as T;                
                case ReferenceType.Longs:
                    return (object)longs as T;
            }

            return default(T);
        }

        /// <summary>
        /// ProfileCommon overrides this with an empty body, so there the Files destroy message does
        /// not mark the profile dirty.
        /// </summary>
        public override void Reaction (Message message, params object[] parameters)
        {
            base.Reaction (message, parameters);

            if (message == Message.DestroyStatic)
            {
                // Parameter 0 names which static is being destroyed; only the Files static matters
                // here.
                CyreLor.StaticType  type = parameters.Get<CyreLor.StaticType>(0);
                
                if(type == CyreLor.StaticType.Files)
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Loads the collection with an empty key and routes its change event to OnChanged.
        /// </summary>
        protected virtual void Load(DataCollection collection, Dictionary<string, object> data)
        {
            collection.Load("", data);
            collection.OnChangedCollection  += OnChanged;
        }
        /// <summary>
        /// Each collection reads its own section under the same key that Serialize writes, so
        /// Serialize output loads back here; no change handlers are attached here, because Waiter
        /// calls Subscribe afterwards.
        /// </summary>
        public virtual void Deserealize(Dictionary<string, object> data)
        {   
            resources.Load("resources", data);
            strings.Load("strings", data);
            purchases.Load("purchases", data);
            bools.Load("bools", data);
            longs.Load("longs", data);
        }

        /// <summary>
        /// Only marks the profile dirty; the write waits for the next SaveCoroutine tick.
        /// </summary>
        protected void OnChanged()
        {
            Save();
        }

        /// <summary>
        /// Runs for the component's lifetime; for example, five changes within one 10-second window
        /// cause a single SaveImmediate at the next tick.
        /// </summary>
        private IEnumerator SaveCoroutine()
        {
            while (true)
            {
                yield return new WaitForSeconds(10f);
                if (changed)
                {
                    SaveImmediate();
                }
            }
        }

        private void Save()
        {
            changed = true;
        }

        public virtual string GetJSON()
        {
            return ExtensionsBase.Instance<IFiles>(CyreLor.StaticType.Files).ToJSON(Serialize());
        }
        /// <summary>
        /// Produces one JSON string per kept section; each section value is cast to
        /// Dictionary&lt;string, object&gt;, so a section of another type throws
        /// InvalidCastException.
        /// </summary>
        public virtual Dictionary<string, string> GetJSONValues()
        {
            Dictionary<string, object>      dict    = Serialize();
            Dictionary<string, string>      json    = new Dictionary<string, string>();

            foreach (KeyValuePair<string, object> item in dict)
            {
                if (ignoreKeys.Contains(item.Key))
                {
                    continue;
                }

                Dictionary<string, object>   value   = (Dictionary<string, object>)item.Value;
                json[item.Key]                          = value.ToJSON();
            }

            return json;
        }
        /// <summary>
        /// Subscribing to Files first lets this object receive the DestroyStatic message, and
        /// adding the UI as a subscriber lets Event calls reach it.
        /// </summary>
        private void Start()
        {
            ExtensionsBase.AddSubscriber(CyreLor.StaticType.Files, this);

            AddSubscriber(ExtensionsBase.Instance(CyreLor.StaticType.UI));
            
            ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.LoadingProgress, 0);

            waiter = StartCoroutine(Waiter());
            StartCoroutine(SaveCoroutine());
        }
        /// <summary>
        /// Waits for the end of the first frame before touching the Files static.
        /// </summary>
        private IEnumerator Waiter()
        {
            yield return new WaitForEndOfFrame();
            
            // The profile file is used only when it exists and the Resources reference file does
            // not; in every other case each collection loads itself.
            if (ExtensionsBase.Instance<IFiles>(CyreLor.StaticType.Files).Exists(FileType.Profile) == true && 
                ExtensionsBase.Instance<IFiles>(CyreLor.StaticType.Files).Exists(ReferenceType.Resources) == false)
            {
                Deserealize(ExtensionsBase.Instance<IFiles>(CyreLor.StaticType.Files).GetFromFile(FileType.Profile));
            }
            else
            {
                yield return LoadingRoutine();
            }

            // Handlers attach only after loading, so change events raised while loading do not
            // reach OnChanged; Save then marks the loaded state for the first tick.
            Subscribe();
            Save();
            ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.StartLogIn);

            StopCoroutine(waiter);

            waiter = null;
        }
        /// <summary>
        /// Progress is (i+1)/count per collection, one per frame; with five collections the UI gets
        /// 0.2, 0.4, 0.6, 0.8 and 1.0, then another 1.0 before Loaded.
        /// </summary>
        protected virtual IEnumerator LoadingRoutine ()
        {
            ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.LoadingProgress, 0);
            
            for (int i = 0; i < Collections.Count; i++)
            {
                Collections[i].Load();
                float progress = (float)(i+1) / (float)Collections.Count;

                ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.LoadingProgress, progress);
                Debug.Log($"Loading progress: {progress}");
                yield return new WaitForEndOfFrame();
            }
            
            ExtensionsBase.Reaction(CyreLor.StaticType.UI, Message.LoadingProgress, 1f);

            yield return new WaitForEndOfFrame();

            Loaded();
        }
        protected virtual void Loaded()
        {
            Event(Message.ProfileLoaded);
        }
        
        /// <summary>
        /// Purchases sit in Collections too, so a purchase change both marks the profile dirty and
        /// writes at once through SaveImmediate.
        /// </summary>
        protected virtual void Subscribe()
        {
            foreach(DataCollection collection in Collections) 
            {
                collection.OnChangedCollection              += OnChanged;
            }
            purchases.OnChangedCollection               += SaveImmediate;
        }

        protected virtual void Load()
        {
            foreach(DataCollection collection in Collections) 
            {
                collection.Load();
            }

            Loaded();
        }
        /// <summary>
        /// The flag is cleared before writing, so a change raised during the writes sets it again
        /// for the next tick.
        /// </summary>
        protected virtual void SaveImmediate()
        {
            changed     = false;
            
            foreach(DataCollection collection in Collections) 
            {
                collection.Save();
            }
        }

        /// <summary>
        /// Writes only when unsaved changes remain, into the file that Waiter checks first on the
        /// next start.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (changed)
            {
                ExtensionsBase.Instance<IFiles>(CyreLor.StaticType.Files).PutIntoFile(FileType.Profile, Serialize());
            }
        }

        protected override void OnDestroy ()
        {   
            if(resources != null)
            {
                resources.OnChangedCollection           -= OnChanged;
            }
            base.OnDestroy ();
        }
        
        /// <summary>
        /// Throws KeyNotFoundException if the id is missing and NullReferenceException if GetDatas
        /// returns null for the type.
        /// </summary>
        public long GetDependence(ReferenceType dependenceReferenceType, string dependenceReferenceId)
        {
            return GetDatas<DataCollection>(dependenceReferenceType).Dictionary[dependenceReferenceId].PriceDependenceValue;
        }
        /// <summary>
        /// Keys match those read in Deserealize; subclasses add their own sections to the returned
        /// dictionary.
        /// </summary>
        public virtual Dictionary<string, object> Serialize ()
        {
            return new Dictionary<string, object>
            {
                ["resources"]           = resources.Serialize(),
                ["strings"]             = strings.Serialize(),
                ["purchases"]           = purchases.Serialize(),
                ["bools"]               = bools.Serialize(),
                ["longs"]               = longs.Serialize()
            };
        }
    }
}
