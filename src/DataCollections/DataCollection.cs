/*
 * Subclasses supply the ReferenceType and the two Create factories. Load builds the items either
 * from saved JSON under an "items" list or, when nothing was saved, one per reference of that
 * type, and then calls the Init hook. Every item added is wired so that its OnChangedItem raises
 * OnChangedCollection. Add raises it as well, but Load does not. Save writes Serialize's
 * dictionary back through the Files singleton.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The profile's values of one ReferenceType: loaded from the saved file (or the first-run values), saved back through IFiles
    /// </summary>
    public abstract class DataCollection
    {
        private List<Data> items = new List<Data>();

        public Action OnChangedCollection;

        protected abstract ReferenceType ReferenceType { get; }

        protected abstract Data Create(Dictionary<string, object> dictionary);

        protected abstract Data Create(IReference reference);

        public List<Data> Items => items;

        public Dictionary<string, Data> Dictionary
        {
            get
            {
                // A new dictionary is built on each access. When two items share a ReferenceId,
                // the first in the list wins.
                Dictionary<string, Data> dictionary = new Dictionary<string, Data>();
                foreach (Data item in items)
                {
                    if (item.ReferenceId != null && !dictionary.ContainsKey(item.ReferenceId))
                        dictionary[item.ReferenceId] = item;
                }

                return dictionary;
            }
        }

        public ReferenceCollection Reference => ReferenceType.GetRefs<ReferenceCollection>();

        public DataCollection() { }

        /// <summary>
        /// All items are checked by ReferenceId before any by Id. The first match is cast with
        /// 'as', so an item of another type gives null without the search going on.
        /// </summary>
        public T GetItem<T>(string id) where T : Data
        {
            foreach (Data item in items)
            {
                if (item.ReferenceId == id)
                    return item as T;
            }
            foreach (Data item in items)
            {
                if (item.Id == id)
                    return item as T;
            }

            return null;
        }

        public Data Add(string referenceId)
        {
            // An id unknown to the reference collection is logged and nothing is added or
            // announced.
            IReference reference = Reference != null ? Reference.GetRef<IReference>(referenceId) : null;
            if (reference == null)
            {
                UnityEngine.Debug.LogErrorFormat("[{0}] No reference '{1}'", ReferenceType, referenceId);
                return null;
            }

            Data item = Create(reference);
            AddItem(item);
            Send();
            return item;
        }

        private void AddItem(Data item)
        {
            // Factories may return null; such items are dropped rather than stored.
            if (item == null)
                return;

            items.Add(item);
            // Hooks the item's change event to this collection, so a change to one item announces
            // the whole collection.
            item.OnChangedItem += Send;
        }

        public void Send()
        {
            if (OnChangedCollection != null)
                OnChangedCollection();
        }

        #region Load and save
        public virtual void Load()
        {
            IFiles files = StaticType.Files.Instance<IFiles>();
            // Without a Files singleton, this passes null, which falls through to the first-run
            // values built from the references.
            Load(files != null ? files.GetFromFile(ReferenceType) : null);
        }

        public virtual void Load(string key, Dictionary<string, object> data)
        {
            // An empty key treats the given dictionary itself as this collection's data.
            Load(key.IsNullOrEmpty() ? data : data.Extract<Dictionary<string, object>>(key));
        }

        public virtual void Load(Dictionary<string, object> data)
        {
            // Clears before either path, so loading replaces the items rather than adding to them.
            items.Clear();

            if (data != null)
            {
                // Lets subclasses read their extra saved keys before the items are rebuilt.
                Extract(data);

                List<object> saved = data.Extract<List<object>>("items");
                if (saved != null)
                {
                    foreach (object item in saved)
                        AddItem(Create((Dictionary<string, object>)item));
                }
            }
            else if (Reference != null)
            {
                foreach (IReference reference in Reference.Items)
                    AddItem(Create(reference));
            }

            // Runs after both paths, once the items are in place.
            Init();
        }

        protected virtual void Extract(Dictionary<string, object> fullData)
        {
        }

        protected virtual void Init()
        {
        }

        public virtual Dictionary<string, object> Serialize()
        {
            List<object> list = new List<object>();
            foreach (Data item in items)
                list.Add(item.Serialize());

            // The saved shape is {"items": [item, ...]}, matching what Load reads back.
            return new Dictionary<string, object> { ["items"] = list };
        }

        public void Save()
        {
            IFiles files = StaticType.Files.Instance<IFiles>();
            // With no Files singleton, Save does nothing and reports nothing.
            if (files != null)
                files.PutIntoFile(ReferenceType, Serialize());
        }
        #endregion
    }
}
