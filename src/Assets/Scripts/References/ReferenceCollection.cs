/*
 * Base for a typed list of config references: derived classes supply the Items, create each item
 * from its dictionary, and store a loaded list in Save. Serialize writes every item's own
 * dictionary under "items". Deserealize rebuilds the items from that list and passes them to Save,
 * so Save decides what loading replaces.
 */
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A list of references of the game config
    /// </summary>
    [System.Serializable]
    public abstract class ReferenceCollection
    {
        public abstract List<IReference> Items { get; }

        public abstract IReference CreateItem(Dictionary<string, object> dictionary);

        /// <summary>
        /// The default Save does nothing, so a collection that does not override it discards what
        /// Deserealize builds.
        /// </summary>
        public virtual void Save(List<IReference> list) { }

        public virtual Dictionary<string, object> NewItem()
        {
            return new Dictionary<string, object>();
        }

        public List<IReference> ItemsSorted
        {
            get
            {
                // Sorts a copy so that Items keeps its order; List.Sort is not stable, so items
                // with equal Order may come out in any order.
                List<IReference> sorted = new List<IReference>(Items);
                sorted.Sort((one, two) => one.Order.CompareTo(two.Order));
                return sorted;
            }
        }

        /// <summary>
        /// Returns the first item with the id. It also returns null when no item matches, or when
        /// the match is not a T, because of the as cast.
        /// </summary>
        public T GetRef<T>(string id) where T : class, IReference
        {
            foreach (IReference item in Items)
            {
                if (item != null && item.Id == id)
                    return item as T;
            }

            return null;
        }
        #region -------------------------------------- JSON ----------------------------------
        public virtual Dictionary<string, object> Serialize()
        {
            List<object> list = new List<object>();
            foreach (IReference item in Items)
                list.Add(item.Serialize());

            return new Dictionary<string, object> { ["items"] = list };
        }

        public virtual void Deserealize(Dictionary<string, object> dictionary)
        {
            List<IReference> list = new List<IReference>();
            // A missing "items" entry makes Save receive an empty list. Each element must be a
            // dictionary, or the cast throws.
            List<object> items = dictionary.Extract<List<object>>("items");
            if (items != null)
            {
                foreach (object item in items)
                    list.Add(CreateItem((Dictionary<string, object>)item));
            }

            Save(list);
        }

        public ReferenceCollection() { }
        #endregion
    }
}
