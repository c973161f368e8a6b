/*
 * Shows permanent bonuses whose place is Boosts, in the reference's sorted order. AfterShow loads
 * the bonus, resource and reference collections, then builds or refreshes the views. It subscribes
 * to bonus changes until AfterHide or OnDestroy. The first UpdateBonuses call creates one view per
 * bonus, and later calls, such as those from change events, refresh each existing view in place.
 */
using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class WindowShopTycoonMergeGame : Window
    {
        [SerializeField] private RectTransform othersElementsPlacer;

        private ReferencePermanentBonuses referencePermanentBonuses;
        private DataPermanentBonuses dataPermanentBonuses;
        private DataResources dataResources;

        /// <summary>
        /// Keyed by each bonus's data, so refreshes can pass the same data back to its view.
        /// </summary>
        private Dictionary<Data, IUIItem> bonusItems;

        protected override void Start()
        {
            base.Start();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            dataPermanentBonuses = ReferenceType.PermatentBonuses.GetDatas<DataPermanentBonuses>();

            dataResources = ReferenceType.Resources.GetDatas<DataResources>();

            referencePermanentBonuses = ReferenceType.PermatentBonuses.GetRefs<ReferencePermanentBonuses>();

            PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);

            UpdateBonuses();

            if (dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection += OnOthersChanged;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
        }

        private void OnPayAds(bool result)
        {
        }

        public void UpdateBonuses()
        {
            if (dataPermanentBonuses == null)
                return;

            // While the map is null or empty the views are built; otherwise each existing view is
            // refreshed.
            if (bonusItems == null || bonusItems.Count == 0)
            {
                bonusItems = new Dictionary<Data, IUIItem>();

                foreach (IReference datum in referencePermanentBonuses.ItemsSorted)
                {
                    Data d = datum.Data;

                    // Bonuses placed anywhere other than Boosts get no view.
                    if (((ReferencePermanentBonus)datum).Place == BonusPlace.Boosts)
                        bonusItems.Add(d, CreateBonusView(d));
                }
            }
            else
                foreach (Data datum in bonusItems.Keys)
                    ((ItemShopTycoonMergeGames)bonusItems[datum]).UpdateItem(datum);
        }

        private IUIItem CreateBonusView(Data bonus)
        {
            // The window's Payer is passed so the view can pay for its bonus.
            return UIItemType.ItemShopTycoon.Create(othersElementsPlacer, new object[] { bonus, Payer });
        }

        private void OnOthersChanged()
        {
            UpdateBonuses();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection -= OnOthersChanged;
        }
    }
}
