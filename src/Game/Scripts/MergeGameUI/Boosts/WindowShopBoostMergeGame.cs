/*
 * Shows a shop window that lists time-warp boosts, one item view per warp, under a serialized
 * container. On each show it loads the warp data (only when a common profile exists), loads the
 * resource data, and applies the shop filter to the player panel. It then builds or refreshes the
 * views and subscribes to the warp collection's change event. The subscription is removed on hide
 * and on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UI = CyreLor.UI;

namespace CyreLor
{
    public class WindowShopBoostMergeGame : UI.Window
    {
        [SerializeField] private RectTransform warpElementsPlacer;

        private DataTimeWarps dataWarps;
        private DataResources dataResources;

        private Dictionary<DataTimeWarp, IUIItem> warpItems;
        protected override void Start()
        {
            base.Start();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            
            // The warp data is reassigned only when the common profile exists. Otherwise the value
            // from an earlier show is kept, which is null on the first show, and UpdateWarps then
            // does nothing.
            if (ExtensionsBase.Exists(StaticType.ProfileCommon))
                dataWarps = this.GetDatas<DataTimeWarps>(ReferenceType.TimeWarps);
            dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            
            CyreLor.UI.PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);
            
            UpdateWarps(dataWarps);
            if (dataWarps != null)
                 dataWarps.OnChangedCollection += OnWarpsChanged;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
            if (dataWarps != null)
                 dataWarps.OnChangedCollection -= OnWarpsChanged;
        }
        
        public void UpdateWarps(DataTimeWarps newWarps)
        {
            dataWarps = newWarps;
            
            if (dataWarps != null)
            {
                // Views are built only while the dictionary is empty. After that, only warps
                // already in it are refreshed, so a warp added to the collection later gets no
                // view.
                if (warpItems == null || warpItems.Count == 0)
                {
                    warpItems = new Dictionary<DataTimeWarp, IUIItem>();
                 
                    foreach (var warp in dataWarps.Items)
                    {
                        warpItems.Add((DataTimeWarp)warp, CreateWarpView((DataTimeWarp)warp));
                    }
                }
                else
                {
                    // The cast assumes every view made by CreateWarpView is an
                    // ItemShopBoostMergeGames.
                    foreach (var warp in warpItems.Keys)
                    {
                        ((UI.ItemShopBoostMergeGames) warpItems[warp]).UpdateItem(warp);
                    }
                }
            }
        }

        private IUIItem CreateWarpView(DataTimeWarp warp)
        {
            return UIItemType.ItemShopBoost.Create(warpElementsPlacer, warp, Payer);
        }

        private void OnWarpsChanged()
        {
            UpdateWarps(dataWarps);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (dataWarps != null)
                dataWarps.OnChangedCollection -= OnWarpsChanged;
        }
    }
}
