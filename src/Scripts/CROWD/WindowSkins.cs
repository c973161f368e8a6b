/*
 * Skin selection window. The first time it is shown, it builds one toggle item per crowd unit in a
 * dictionary keyed by unit id. On every show it reorders the items so available skins come first
 * and selects the skin in use. An ItemClick message sets the unit being looked at and moves the
 * change subscriptions to it, so purchase or unit changes refresh the info panel and the order.
 * Hiding the window can trigger an ad every fifth time.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using CyreLor.UI;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSkins : UI.Window
    {
        [SerializeField] private RectTransform unlockNowButtonPlacer;
        [SerializeField] private Button purchaseButton;
        [SerializeField] private TextMeshProUGUI purchaseCost;
        [SerializeField] private RectTransform skinInformerPlacer;
        [SerializeField] private RectTransform root;
        [SerializeField] private ToggleGroup skinsToggleGroup;
        [Space]
        [SerializeField] private string dataResourceCloseCounterId = "resources.skinCloseCount";
        [SerializeField] private string dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";

        [SerializeField] private TextMeshProUGUI skinNameText;

        [SerializeField] private ReferencePriceAds priceShopCloseAds;

        /// <summary>
        /// Item per unit id; filled once, so unit ids must be unique because Dictionary.Add throws
        /// on a duplicate.
        /// </summary>
        private Dictionary<string, ItemSkin> skins;

        private ItemSkinInformer skinInformer;

        private DataUnitsCrowd dataUnits;
        /// <summary>
        /// Unit from the last ItemClick. Its change events are subscribed to only while it stays
        /// selected.
        /// </summary>
        private DataUnitCrowd dataToPurchase;

        protected override void Awake()
        {
            base.Awake();
            purchaseButton.onClick.AddListener(OnSkinPurchaseTween);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            if (dataUnits == null)
            {
                dataUnits = ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units);
            }

            if (skins == null)
            {
                skins = new Dictionary<string, ItemSkin>();
                foreach (DataUnitCrowd item in dataUnits.Items)
                {
                    ItemSkin itemSkin = ExtensionMethods.Create<ItemSkin>(UIItemType.ItemSkin, root, item, skinsToggleGroup);
                    // Shows the name of the skin in use while the items are built.
                    if (item.Used && skinNameText != null)
                    {
                        skinNameText.text = item.Reference.Name.Translate();
                    }
                    skins.Add(item.Id, itemSkin);
                }
            }

            UpdateItemsOrders();

            if (skins.Count > 0)
            {
                // Selects the first unit marked as used, in the new sorted order.
                foreach (DataUnitCrowd item in dataUnits.Items)
                {
                    if (item.Used)
                    {
                        skins[item.Id].Select();
                        break;
                    }
                }
            }
        }

        private void UpdateItemsOrders()
        {
            List<Data> items = dataUnits.Items;
            // Available units sort before unavailable ones, and within each group Reference.Order
            // decides. For example, an available unit with order 5 comes before an unavailable
            // unit with order 1.
            items.Sort((Data one, Data two) => {
                DataUnitCrowd unitOne = one as DataUnitCrowd;
                DataUnitCrowd unitTwo = two as DataUnitCrowd;
                if (unitTwo.Available(Payer))
                {
                    if (unitOne.Available(Payer))
                    {
                        return one.Reference.Order.CompareTo(two.Reference.Order);
                    }
                    return 1;
                }
                else if (unitOne.Available(Payer))
                {
                    return -1;
                }
                return one.Reference.Order.CompareTo(two.Reference.Order);
            });

            // Sibling indices follow the sorted list, so the on-screen order matches it.
            for (int i = 0; i < items.Count; i++)
            {
                skins[items[i].Id].gameObject.transform.SetSiblingIndex(i);
            }
        }

        private void OnSkinPurchaseTween()
        {
            purchaseButton.transform.TweenScale(OnSkinPurchase, TweenMode.PingPong);
        }

        private void OnSkinPurchase()
        {
            if (dataToPurchase != null)
            {
                // Starts the purchase. Its result comes back through the OnChangedItem
                // subscriptions made in Reaction.
                dataToPurchase.DataPurchase.Buy();
            }
        }

        private void ShowADS()
        {
            // No ads during the first 30 seconds of play time.
            if (Time.time <= 30)
            {
                return;
            }

            var dataShopCloseCounter = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, dataResourceCloseCounterId);
            // Counts every close after those first 30 seconds, even when no ad follows.
            dataShopCloseCounter.Increment(1);

            // Only every fifth counted close, such as values 5 and 10, goes on to check for an ad.
            if (dataShopCloseCounter.Value % 5 == 0)
            {
                var removeads = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId);
                // A recorded remove-ads purchase stops the ad.
                if (removeads.Count > 0)
                {
                    return;
                }

                priceShopCloseAds.Pay(Payer, OnPayAds);
            }
        }

        private void OnPayAds(bool result)
        {
            // Requests the ad-free offer page whatever the pay result was.
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GetADSFree);
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
            ShowADS();
        }

        /// <summary>
        /// Updates the name, the informer and the unlock button for the unit that was clicked. The
        /// informer item is created on the first call and reused after that.
        /// </summary>
        private void UpdateInfo()
        {
            if (dataToPurchase == null)
            {
                return;
            }

            if (skinNameText != null)
            {
                skinNameText.text = dataToPurchase.Reference.Name.Translate();
            }

            if (skinInformer != null)
            {
                skinInformer.UpdateItem(dataToPurchase);
            }
            else
            {
                skinInformer = ExtensionMethods.Create<ItemSkinInformer>(UIItemType.ItemSkinInformer, skinInformerPlacer, dataToPurchase);
            }

            // An available skin hides the unlock button and always shows the informer.
            if (dataToPurchase.Available(Payer))
            {
                unlockNowButtonPlacer.gameObject.SetActive(false);
                skinInformer.gameObject.SetActive(true);
            }
            else
            {
                // The unlock button appears only when the unit can be bought, and the informer
                // appears only while its requirement is not yet met.
                unlockNowButtonPlacer.gameObject.SetActive(dataToPurchase.DataPurchase != null);
                skinInformer.gameObject.SetActive(!dataToPurchase.Reference.Requirement.Check(Payer));
                if (purchaseCost != null && dataToPurchase.DataPurchase != null)
                {
                    purchaseCost.text = dataToPurchase.DataPurchase.FullPrice.Translate();
                }
            }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.ItemClick)
            {
                // Drops the handlers on the previous unit first, so a unit that is no longer
                // selected can't refresh this window.
                if (dataToPurchase != null)
                {
                    if (dataToPurchase.DataPurchase != null)
                    {
                        dataToPurchase.DataPurchase.OnChangedItem -= UpdateInfo;
                        dataToPurchase.DataPurchase.OnChangedItem -= UpdateItemsOrders;
                    }
                    dataToPurchase.OnChangedItem -= UpdateInfo;
                }

                dataToPurchase = parameters.Get<DataUnitCrowd>(0);
                if (dataToPurchase != null)
                {
                    if (dataToPurchase.DataPurchase != null)
                    {
                        dataToPurchase.DataPurchase.OnChangedItem += UpdateInfo;
                        dataToPurchase.DataPurchase.OnChangedItem += UpdateItemsOrders;
                    }
                    dataToPurchase.OnChangedItem += UpdateInfo;
                }
                UpdateInfo();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handlers still attached to the selected unit, because those data objects
            // outlive this window.
            if (dataToPurchase != null)
            {
                if (dataToPurchase.DataPurchase != null)
                {
                    dataToPurchase.DataPurchase.OnChangedItem -= UpdateInfo;
                    dataToPurchase.DataPurchase.OnChangedItem -= UpdateItemsOrders;
                }

                dataToPurchase.OnChangedItem -= UpdateInfo;
            }
        }
    }
}
