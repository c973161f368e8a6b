/*
 * Turns configured bonus values into one multiplier per setting. Each DataBonusInfo reads one
 * profile data item by type and id and forwards that item's change event. Each DataBonusSummary
 * multiplies the bonuses for one SettingName and forwards their changes. SummaryInfoMergeGames
 * builds a lookup by SettingName on first use and initialises every summary at that point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class DataBonusInfo
    {
        [SerializeField]
        private string id = "permanentBonuses.trackEarning";

        [SerializeField]
        private ReferenceType type = ReferenceType.PermatentBonuses;

        private Data data;

        public Action OnChanged { get; set; }

        public float GetBonus(SettingName settingName)
        {
            if (data == null)
            {
                // Looked up on first read and then kept. Init does its own separate lookup for the
                // subscription.
                data = ExtensionsBase.GetData<Data>(type, id);
            }

            return data.GetBonus(settingName);
        }

        public void Init()
        {
            var data = ExtensionsBase.GetData<Data>(type, id);
            // Each call adds one more handler, so Init should run once per instance; here it is
            // reached through the one-time dictionary build in SummaryInfoMergeGames.
            data.OnChangedItem += OnChangedData;
        }

        private void OnChangedData()
        {
            OnChanged?.Invoke();
        }
    }

    [Serializable]
    public class DataBonusSummary
    {
        [SerializeField]
        private SettingName settingName = SettingName.Earning;

        [SerializeField]
        private DataBonusInfo[] bonuses;

        public Action OnChanged { get; set; }

        public SettingName SettingName { get => settingName; }

        public float Bonus
        {
            get
            {
                // Bonuses compound rather than add: values 0.2 and 0.5 give 1.2 × 1.5 = 1.8, not
                // 1.7. An empty array gives 1.
                float total = 1;

                foreach (var dataBonusInfo in bonuses)
                {
                    total *= 1 + dataBonusInfo.GetBonus(settingName);
                }

                return total;
            }
        }

        public void Init()
        {
            foreach (var dataBonusInfo in bonuses)
            {
                dataBonusInfo.Init();
                dataBonusInfo.OnChanged += OnChangedChild;
            }
        }

        private void OnChangedChild()
        {
            OnChanged?.Invoke();
        }
    }

    public class SummaryInfoMergeGames : StaticBehaviour, ISummaryInfo
    {
        [SerializeField]
        private DataBonusSummary[] summary;

        private Dictionary<SettingName, DataBonusSummary> dictionary;

        public override StaticType StaticType => StaticType.SummaryInfo;

        private Dictionary<SettingName, DataBonusSummary> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<SettingName, DataBonusSummary>();

                    foreach (var item in summary)
                    {
                        item.Init();

                        // A later summary with the same SettingName replaces an earlier one, even
                        // though both have already been initialised.
                        dictionary[item.SettingName] = item;
                    }
                }

                return dictionary;
            }
        }

        public DataBonusSummary GetSummary(SettingName settingName)
        {
            DataBonusSummary summary = null;

            // An unknown setting logs an error and returns null, so callers have to handle null.
            if (!Dictionary.TryGetValue(settingName, out summary))
            {
                Debug.LogErrorFormat("Summary '{0}' was not found!", settingName);
            }

            return summary;
        }
    }
}
