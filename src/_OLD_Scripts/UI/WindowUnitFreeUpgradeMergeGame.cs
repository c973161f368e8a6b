/*
 * Offers to level up the unit in a slot, showing the current unit and its level-up unit side by
 * side. An ad button and a gem-priced button each trigger the level-up. AfterShow takes the slot
 * from parameter 0 and rebuilds the price views and labels. A successful level-up requests the
 * UnitFreeUpgradeWow page, and AfterHide refreshes the ad price requirement against the Payer.
 */
using System.Collections.Generic;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowUnitFreeUpgradeMergeGame : Window
    {
        [SerializeField] private Image newUnitIcon;
        [SerializeField] private TextMeshProUGUI newUnitName;
        [SerializeField] private Image oldUnitIcon;
        [SerializeField] private TextMeshProUGUI oldUnitName;

        [SerializeField] private Button adsButton;
        [SerializeField] private RectTransform priceAdsPlacement;
        [SerializeField] private Button priceButton;
        [SerializeField] private RectTransform pricePlacement;

        private DataSlot dataSlot;

        private Coroutine timerRoutine;
        /// <summary>
        /// Price views from the last show; UpdateInfo destroys them before creating new ones, so
        /// views do not pile up across shows.
        /// </summary>
        private List<IUIItem> prices;

        private void Awake()
        {
            base.Awake();
            adsButton.onClick.AddListener(OnTweenADSButton);
            priceButton.onClick.AddListener(TweenPriceButton);
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            // Refreshes the ad level-up requirement for the slot's unit against the Payer, when a
            // slot and unit are present.
            if (dataSlot != null)
                if (dataSlot.DataUnit != null)
                    dataSlot.DataUnit.Reference.AdsPriceLevelUp.Requirement.Update(Payer);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Parameter 0 must be a DataSlot holding a unit; UpdateInfo reads its Reference
            // without null checks.
            dataSlot = parameters.Get<DataSlot>(0);

            UpdateInfo(dataSlot.DataUnit);
        }

        private void UpdateInfo(DataUnit dataUnit)
        {
            if (prices != null)
            {
                foreach (IUIItem item in prices)
                    item.DestroySelf();

                prices.Clear();
            }
            else
                prices = new List<IUIItem>();

            prices.Add(UIItemType.ItemPriceView.Create(priceAdsPlacement, new object[] { dataUnit.Reference.AdsPriceLevelUp }));
            prices.Add(UIItemType.ItemPriceView.Create(pricePlacement, new object[] { dataUnit.Reference.InGemsPriceLevelUp }));
            // Both icons and names come from the unit's reference; the new side uses its
            // LevelUpUnit.
            oldUnitIcon.sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.IconSlot);
            oldUnitName.text = dataUnit.Reference.Name.Translate();
            newUnitIcon.sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.LevelUpUnit.IconSlot);
            newUnitName.text = dataUnit.Reference.LevelUpUnit.Name.Translate();
        }

        private void OnTweenADSButton() => adsButton.transform.TweenScale(OnAdsButtonClick, TweenMode.PingPong, 1);

        private void OnAdsButtonClick()
        {
            // true selects the ad price. On failure it logs and shows the translated no-video
            // warning instead of opening the next page.
            if (dataSlot.DataUnit.LevelUp(Payer, dataSlot, true) == false)
            {
                Debug.LogErrorFormat("Can't ads level up: {0}", dataSlot.DataUnit.Id);

                Event(Message.ShowWarning, new object[] { "c_ads_no_video".Translate(), 2 });
                return;
            }

            // The slot's DataUnit is read again after LevelUp returns, so the page receives the
            // reference of whatever unit the slot holds at that point.
            StaticType.UI.Reaction(Message.RequestPage, Page.UnitFreeUpgradeWow, dataSlot.DataUnit.Reference);
        }

        private void TweenPriceButton() => priceButton.transform.TweenScale(OnPriceButtonClick, TweenMode.PingPong, 1);

        private void OnPriceButtonClick()
        {
            // false selects the gem price. A failure is only logged, and no warning or page
            // follows.
            if (dataSlot.DataUnit.LevelUp(Payer, dataSlot, false) == false)
            {
                Debug.LogErrorFormat("Can't buy level up: {0}", dataSlot.DataUnit.Id);

                return;
            }

            StaticType.UI.Reaction(Message.RequestPage, Page.UnitFreeUpgradeWow, dataSlot.DataUnit.Reference);
        }
    }
}
