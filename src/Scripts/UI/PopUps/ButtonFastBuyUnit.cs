/*
 * Drives a quick-buy button for the unit that the level settings currently name. It shows that
 * unit's icon, level and price, and enables the button only when the Payer can afford it. A click
 * buys into a free slot or briefly shows a no-slots caption. Start subscribes the refresh to gold
 * and unit-collection changes, and OnDestroy unsubscribes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class ButtonFastBuyUnitMergeGames : UIBase
    {
        [SerializeField] int timeToShowNoSlotCaption = 2;
        [SerializeField] Button button;

        [SerializeField] Image iconUnit;
        [SerializeField] TextMeshProUGUI level;
        [SerializeField] TextMeshProUGUI price;
        [SerializeField] RectTransform noSlotsCaptionPanel;

        DataUnits dataUnits;
        ReferenceSettingsLevelHelper settingsLevelHelper;
        DataResource dataGold;

        DataUnit currentFastBuyUnit;
        DataSlots dataSlots;
        Coroutine showNoSlotsCaptionCorutine;

        /// <summary>
        /// Restarts the caption timer: a running coroutine is stopped and the panel hidden before a
        /// new one starts, so repeated calls keep the caption up for a full timeToShowNoSlotCaption
        /// seconds after the last call.
        /// </summary>
        public void ShowNoSlotCaption()
        {
            if (showNoSlotsCaptionCorutine != null)
            {
                noSlotsCaptionPanel.gameObject.SetActive(false);
                StopCoroutine(showNoSlotsCaptionCorutine);
            }

            showNoSlotsCaptionCorutine = StartCoroutine(OnShowNoSlotCaption());
        }

        IEnumerator OnShowNoSlotCaption()
        {
            noSlotsCaptionPanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(timeToShowNoSlotCaption);

            noSlotsCaptionPanel.gameObject.SetActive(false);
        }

        void Start()
        {
            button.onClick.AddListener(OnFastBuyClick);
            settingsLevelHelper = new ReferenceSettingsLevelHelper();
            dataUnits = GetDatas<DataUnits>(ReferenceType.Units);
            dataSlots = GetDatas<DataSlots>(ReferenceType.Slots);

            dataGold = GetData<DataResource>(ReferenceType.Resources, "resources.gold");
            if (dataGold != null)
            {
                dataGold.OnChangedItem += UpdateInfo;
            }

            // The first refresh happens only when the unit collection was found.
            if (dataUnits != null)
            {
                dataUnits.OnChangedCollection += UpdateInfo;
                UpdateInfo();
            }


        }

        void OnFastBuyClick()
        {
            // FastBuy is handed to the ping-pong scale tween rather than called directly, so the
            // purchase runs only when that tween invokes it.
            this.transform.TweenScale(FastBuy, TweenMode.PingPong, 1);
        }

        void FastBuy()
        {
            // The purchase is requested through a UI message only when a free slot exists.
            if (dataSlots.GetFree() != null)
                Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.Units, settingsLevelHelper.CurrentFastBuyUnitId, true);
            else
                ShowNoSlotCaption();
        }

        void UpdateInfo()
        {
            currentFastBuyUnit = dataUnits.GetItem<DataUnit>(settingsLevelHelper.CurrentFastBuyUnitId);

            // If the icon fails to load, the previous sprite is kept.
            iconUnit.sprite = ResourcesLoader.Load<Sprite>(currentFastBuyUnit.Reference.IconSlot) ?? iconUnit.sprite;

            level.text = currentFastBuyUnit.Reference.Level.ToString();

            var _price = currentFastBuyUnit.Reference.GetPrice(Payer);

            price.text = _price.GetAmountString(Payer);

            button.interactable = _price.Check(Payer);
        }

        void OnDestroy()
        {
            if (dataUnits != null)
            {
                dataUnits.OnChangedCollection -= UpdateInfo;
            }

            if (dataGold != null)
            {
                dataGold.OnChangedItem -= UpdateInfo;
            }
        }

    }
}
