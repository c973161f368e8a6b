/*
 * The player panel's resource bar, with one UI item per resource id in a filter. Awake publishes
 * the instance and subscribes to UI messages. Start loads the resource data, shows the default
 * filter and moves the panel last among its siblings. Set rebuilds the visible items for a given
 * filter, and a SetPage message for the Base or Main page restores the default filter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class PanelPlayer : MonoBehaviour, ISubscriber
    {
        [SerializeField] Transform resourcesRoot;
        /// <summary>
        /// Assigned in Start; Set and the SetPage reaction depend on it being loaded.
        /// </summary>
        DataResources dataResources;
        /// <summary>
        /// Items already created, keyed by resource reference id, so each resource's item is built
        /// once and then reused.
        /// </summary>
        Dictionary<string, IUIItem> resourceItems = new Dictionary<string, IUIItem>();

        public static PanelPlayer Instance { get; set; }

        public virtual string Description { get { return "[PanelPlayer] " + name; } set { this.name = value; } }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.SetPage)
            {
                var page = parameters.Get<Page>(0);

                if (page == Page.Base || page == Page.Main)
                {
                    Set(dataResources.Reference.DefaultFilter);
                }
            }
        }

        private void Awake()
        {
            Instance = this;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }
        private void Start()
        {
            dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            Set(dataResources.Reference.DefaultFilter);
            transform.SetAsLastSibling();
        }

        public void Set(List<string> filter)
        {
            Init(dataResources, filter);
        }
        void Init(DataResources resources, List<string> filter = null)
        {
            // A null filter means every resource whose reference is marked visible.
            if (filter == null)
            {
                filter = new List<string>();

                foreach (var item in resources.Items)
                {
                    if (((DataResource)item).Reference.IsVisible) filter.Add(item.ReferenceId);
                }
            }

            // Every item is hidden first, so only those named in the new filter end up shown.
            foreach (var item in resourceItems)
            {
                ((UIBase)item.Value).gameObject.SetActive(false);
            }

            foreach (var item in filter)
            {
                var dataRes = resources.GetItem<DataResource>(item);

                // Ids with no data or no reference are skipped.
                if (dataRes != null && dataRes.Reference != null)
                {
                    IUIItem itemRes = null;

                    // The id's index in the filter is passed along: for filter gold, gems the gems
                    // item gets 1. A cached item is re-initialized with the data and index. A
                    // missing item is created under resourcesRoot and cached.
                    if (resourceItems.TryGetValue(dataRes.ReferenceId, out itemRes))
                    {
                        itemRes.Initialize(new object[] { dataRes, filter.IndexOf(dataRes.ReferenceId) });
                    }
                    else
                    {
                        itemRes = dataRes.Reference.ItemType.Create(resourcesRoot, dataRes, filter.IndexOf(dataRes.ReferenceId));
                        resourceItems[dataRes.ReferenceId] = itemRes;
                    }

                    ((UIBase)itemRes).gameObject.SetActive(true);
                }
            }
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
