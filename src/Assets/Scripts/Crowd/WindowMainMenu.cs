/*
 * Shows the stored peoples max value as rank text, creates a rank view item once, and toggles the
 * peoples bonus and free-ads placers. Awake resolves three data entries by their serialized ids
 * and subscribes UpdateData to change notifications of the bonus and purchase entries; OnDestroy
 * unsubscribes both. UpdateData runs at Start, after every show and on each notification, so the
 * menu follows the data.
 */
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;
using TMPro;

namespace CyreLor.CROWD
{
    public class WindowMainMenu : Window
    {
        [SerializeField]
        private string dataPeoplesMaxId = "longs.peoples.max";

        [SerializeField]
        private string dataPeoplesBonusId = "longs.peoples.bonus";

        [SerializeField]
        private string dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";


        [SerializeField]
        private TextMeshProUGUI rankText;

        [SerializeField]
        private RectTransform getFreeADSButtonPlacer;

        [SerializeField]
        private RectTransform rankItemPlacer;

        [SerializeField]
        private RectTransform peoplesBonusPlacer;

        private DataString loginData;
        private DataLong dataPeoplesMax;
        private DataLong dataPeoplesBonus;

        private ItemExperienceMergeGames rankView;

        private DataPurchase dataPurchaseADS;

        protected override void Awake()
        {
            base.Awake();

            // Ids come from serialized fields, so each instance can point at other data entries;
            // the null checks below skip entries GetData returned as null.
            dataPeoplesMax = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dataPeoplesMaxId);

            dataPeoplesBonus = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, dataPeoplesBonusId);

            dataPurchaseADS = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId);

            if (dataPeoplesBonus != null) { dataPeoplesBonus.OnChangedItem += UpdateData; }

            if (dataPurchaseADS != null) { dataPurchaseADS.OnChangedItem += UpdateData; }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataPeoplesBonus != null) { dataPeoplesBonus.OnChangedItem -= UpdateData; dataPeoplesBonus = null; }

            if (dataPurchaseADS != null) { dataPurchaseADS.OnChangedItem -= UpdateData; }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            UpdateData();
        }

        protected override void Start()
        {
            base.Start();

            UpdateData();
        }

        private void UpdateData()
        {
            if (dataPeoplesMax != null) { rankText.text = dataPeoplesMax.Value.ToString(); }

            // Created only on the first call and reused afterwards, so repeated shows and data
            // changes do not stack items under rankItemPlacer.
            if (rankView == null) { rankView = ExtensionMethods.Create<ItemExperienceMergeGames>(UIItemType.ItemExperience, rankItemPlacer, "ItemRankView", 0); }

            // The bonus placer is visible only while the bonus value is exactly 0.
            if (peoplesBonusPlacer != null) { peoplesBonusPlacer.gameObject.SetActive(dataPeoplesBonus.Value == 0); }

            // Visible only when the purchase entry exists and its Count is below 1.
            if (getFreeADSButtonPlacer != null) { getFreeADSButtonPlacer.gameObject.SetActive(dataPurchaseADS != null && dataPurchaseADS.Count < 1); }
        }
    }
}
