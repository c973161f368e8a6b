using CyreLor.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowCareerMergeGame : Window
    {
        [SerializeField]
        private string[] permanentBonusesIds = new string[] { "permanentBonuses.trackEarning", "permanentBonuses.unitsDiscount" };

        [SerializeField]
        private string dataTopId = "tops.earnings";

        [SerializeField]
        private string dataUserNameStringId = "strings.login";

        [SerializeField]
        private string dataUserIdRefId = "strings.playerId";

        [SerializeField]
        private string dataQuestRewardsId = "quests.rating001";

        [SerializeField]
        private string dataStringsRateUsId = "strings.rateUs";

        [Space, SerializeField]
        private Button btnStats;

        [SerializeField]
        private Image imgTabStatsActive;

        [SerializeField]
        private Image imgTabStatsPassive;

        [SerializeField]
        private Button btnGlory;

        [SerializeField]
        private Image imgTabGloryActive;

        [SerializeField]
        private Image imgTabGloryPassive;

        [SerializeField]
        private Button btnSettings;

        [SerializeField]
        private Image imgTabSettingsActive;

        [SerializeField]
        private Image imgTabSettingsPassive;

        [Space, SerializeField]
        private RectTransform ctrStatsElements;

        /// <summary>
        /// Tab 'Stats' view elements >>
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI txtUserLevel;

        [SerializeField]
        private TextMeshProUGUI txtUserName;

        [SerializeField]
        private TextMeshProUGUI txtUserRankLevel;

        [SerializeField]
        private RectTransform rankInformer;

        [SerializeField]
        private RectTransform  ctrEquipmentsIcons;

        [SerializeField]
        private RectTransform ctrParamGoldCountView;

        [SerializeField]
        private RectTransform ctrParamGoldEarningView;

        /// <summary>
        /// Tab 'Glory' view elements >>
        /// </summary>
        [Space, SerializeField]
        private RectTransform ctrGloryElements;

        [SerializeField]
        private TextMeshProUGUI txtCollectedAmounts;

        [SerializeField]
        private RectTransform ctrFirstLevelAwards;

        [SerializeField]
        private RectTransform ctrSecondLevelAwards;

        [SerializeField]
        private RectTransform ctrThirdLevelAwards;

        [SerializeField]
        private RectTransform ctrMainAward;

        /// <summary>
        /// Tab 'Settings' view elements >>
        /// </summary>
        [Space, SerializeField]
        private RectTransform ctrSettingsElements;

        [SerializeField]
        private RectTransform ctrTogglesElements;

        [SerializeField]
        private TextMeshProUGUI txtContactsUserName;

        [SerializeField]
        private TextMeshProUGUI txtAppVersion;

        [SerializeField]
        private RectTransform ctrFeedbackButtons;

        [SerializeField]
        private Button buttonRateUs;

        private DataResource dataGold;
        private DataSlots dataSlots;

        private DataString dataString;
        private DataString dataStringUserId;
        private DataString dataStringRateUs;

        private DataQuest dataQuestRewards;
        private DataTop dataTop;
        private DataPermanentBonuses dataPermanentBonuses;
        
        private IUIItem goldCountItemView;
        private IUIItem goldDeltaItemView;
        private List<IUIItem> permanentBonuses;
        private List<IUIItem> questRewardsItems;

        private enum CareerTabType
        {
            Stats,
            Glory,
            Settings,
        }

        protected override void Awake()
        {
            base.Awake();
            this.btnGlory.onClick.AddListener(this.TweenGloryButton);
            this.btnStats.onClick.AddListener(this.TweenStatsButton);
            this.btnSettings.onClick.AddListener(this.TweenSettingsButton);

            this.dataPermanentBonuses = ExtensionsBase.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);
            this.dataQuestRewards = ExtensionsBase.GetData<DataQuest>(ReferenceType.Quests, this.dataQuestRewardsId);
            this.dataStringUserId = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, this.dataUserIdRefId);
            this.dataString = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, this.dataUserNameStringId);
            this.dataStringRateUs = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, this.dataStringsRateUsId);
            this.dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
            this.dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            this.dataTop = ExtensionsBase.GetData<DataTop>(ReferenceType.Tops, dataTopId);
        }

        private void TweenGloryButton()
        {
            this.btnGlory.transform.TweenScale(this.OnGloryTabClick);
        }

        private void TweenStatsButton()
        {
            this.btnStats.transform.TweenScale(this.OnStatsTabClick);
        }

        private void TweenSettingsButton()
        {
            this.btnSettings.transform.TweenScale(this.OnSettingsTabClick);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            
            if (this.dataPermanentBonuses != null)
            {
                this.dataPermanentBonuses.OnChangedCollection += this.UpdatePermanentBonuses;
            }

            if(this.dataGold != null)
            {
                this.dataGold.OnChangedItem += this.UpdateGold;
                this.UpdateGold();
            }

            if(this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection += this.UpdateSlots;
                this.UpdateSlots();
            }

            if(parameters.Get<int>(0) == 2)
            {
                this.SetActiveTab(CareerTabType.Settings);
            }
            else
            {
                this.SetActiveTab(CareerTabType.Stats);
            }
            
        }

        private IUIItem CreateParameterView(RectTransform placer, string caption, string value, string iconPath)
        {
            return ExtensionMethods.Create(UIItemType.ItemParamView, placer, caption, value, iconPath);
        }

        private void UpdateGold()
        {
            if(this.goldCountItemView != null)
            {
                this.goldCountItemView.DestroySelf();
            }

            this.goldCountItemView = this.CreateParameterView(this.ctrParamGoldCountView, "c_gold_count".Translate(), this.dataGold.Value.ToFormatNumber(), this.dataGold.Reference.Icon);
        }

        private void UpdateSlots()
        {
            if (this.goldDeltaItemView != null)
            {
                this.goldDeltaItemView.DestroySelf();
            }

            this.goldDeltaItemView = this.CreateParameterView(this.ctrParamGoldEarningView, "c_earnng_pc".Translate(), this.dataSlots.EarningInSecond.ToFormatNumber(), this.dataGold.Reference.Icon);
        }

        private void UpdatePermanentBonuses()
        {
            if (this.dataPermanentBonuses != null)
            {
                if(this.permanentBonuses == null || this.permanentBonuses.Count == 0)
                {
                    this.permanentBonuses = new List<IUIItem>();
                    foreach (var item in this.permanentBonusesIds)
                    {
                        this.permanentBonuses.Add(this.CreateOtherView(ExtensionsBase.GetData<DataPermanentBonus>(ReferenceType.PermatentBonuses, item)));
                    }
                }
            }
        }

        private IUIItem CreateButtonToShop()
        {
            return ExtensionMethods.Create(UIItemType.ItemEquipmentIcon, this.ctrEquipmentsIcons);
        }

        private IUIItem CreateOtherView(DataPermanentBonus bonus)
        {
            return ExtensionMethods.Create(UIItemType.ItemEquipmentIcon, this.ctrEquipmentsIcons, bonus);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (this.dataPermanentBonuses != null)
            {
                this.dataPermanentBonuses.OnChangedCollection -= this.UpdatePermanentBonuses;
            }

            if (this.dataGold != null)
            {
                this.dataGold.OnChangedItem -= this.UpdateGold;
            }

            if (this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection -= this.UpdateSlots;
            }
        }

        private void UpdateStatusTab()
        {
            this.UpdateGold();
            this.UpdateSlots();
            this.UpdatePermanentBonuses();
            this.txtUserRankLevel.text = (this.dataTop.Place + 1).ToFormatNumber();
            this.rankInformer.gameObject.SetActive(this.dataTop.Entered && this.dataTop.Place + 1 > 0);
            this.txtUserLevel.text = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level.ToString();
            this.txtUserName.text = this.dataString.Value;
        }

        private void UpdateSettingsTab()
        {
            this.txtAppVersion.text = " " + ExtensionsBase.Instance<IDevelopmentInfo>(StaticType.DevelopmentInfo).Version;
            this.txtContactsUserName.text = " " + this.dataStringUserId.Value;
#if UNITY_ANDROID
            this.buttonRateUs.gameObject.SetActive(this.dataStringRateUs.Value == "False");
#else
			this.buttonRateUs.gameObject.SetActive(false);
#endif
            this.ctrFeedbackButtons.gameObject.SetActive(this.buttonRateUs.gameObject.activeSelf);
        }
        
        private void UpdateGloryTab()
        {
            if (this.questRewardsItems == null) // need to create rewards icons
            {
                this.questRewardsItems = new List<IUIItem>();

                if (this.txtCollectedAmounts != null)
                {
                    this.txtCollectedAmounts.text = "c_collected".Translate() + " " + this.dataQuestRewards.CurrentGrade.Level + "/" + this.dataQuestRewards.Reference.Grades.Items.Count;
                }

                RectTransform currentPlacer;
                int count = 0;
                foreach (ReferenceQuestGrade item in this.dataQuestRewards.Reference.Grades.ItemsSorted)
                {
                    if (count / 3 == 0)
                    {
                        currentPlacer = this.ctrFirstLevelAwards;
                    }
                    else if (count / 3 == 1)
                    {
                        currentPlacer = this.ctrSecondLevelAwards;
                    }
                    else if (count / 3 == 2)
                    {
                        currentPlacer = this.ctrThirdLevelAwards;
                    }
                    else
                    {
                        currentPlacer = this.ctrMainAward;
                    }

                    this.questRewardsItems.Add(ExtensionMethods.Create(UIItemType.ItemAwardIcon, currentPlacer, this.dataQuestRewards, item));

                    count++;
                }                
            }
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
            if (this.dataPermanentBonuses != null)
            {
                this.dataPermanentBonuses.OnChangedCollection -= this.UpdatePermanentBonuses;
            }

            if (this.dataGold != null)
            {
                this.dataGold.OnChangedItem -= this.UpdateGold;
            }

            if (this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection -= this.UpdateSlots;
            }
        }

        private void OnGloryTabClick()
        {
            this.SetActiveTab(CareerTabType.Glory);
        }

        private void OnStatsTabClick()
        {
            this.SetActiveTab(CareerTabType.Stats);
        }

        private void OnSettingsTabClick()
        {
            this.SetActiveTab(CareerTabType.Settings);
        }

        private void SetActiveTab(CareerTabType type)
        {
            switch (type)
            {
                case CareerTabType.Glory:
                    this.SetTabGloryState(true);
                    this.SetTabSettingsState(false);
                    this.SetTabStatsState(false);
                    this.UpdateGloryTab();
                    break;
                case CareerTabType.Settings:
                    this.SetTabGloryState(false);
                    this.SetTabSettingsState(true);
                    this.SetTabStatsState(false);
                    this.UpdateSettingsTab();
                    break;
                case CareerTabType.Stats:
                    this.SetTabGloryState(false);
                    this.SetTabSettingsState(false);
                    this.SetTabStatsState(true);
                    this.UpdateStatusTab();
                    break;
            }
        }

        private void SetTabGloryState(bool state)
        {
            this.imgTabGloryActive.gameObject.SetActive(state);
            this.imgTabGloryPassive.gameObject.SetActive(!state);
            this.ctrGloryElements.gameObject.SetActive(state);
        }

        private void SetTabStatsState(bool state)
        {
            this.imgTabStatsActive.gameObject.SetActive(state);
            this.imgTabStatsPassive.gameObject.SetActive(!state);
            this.ctrStatsElements.gameObject.SetActive(state);
        }

        private void SetTabSettingsState(bool state)
        {
            this.imgTabSettingsActive.gameObject.SetActive(state);
            this.imgTabSettingsPassive.gameObject.SetActive(!state);
            this.ctrSettingsElements.gameObject.SetActive(state);
        }
    }
}
