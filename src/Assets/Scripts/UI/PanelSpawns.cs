/*
 * Shows one indicator per spawn and a "busy/total" label. On each slots collection change it
 * counts the slots that hold a unit in the Busy state. It then creates indicators until their
 * number reaches DataSlots.Spawns and marks the first busy-count indicators as in use. The label
 * is rewritten only when the busy count or the total changed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель лодок.
    /// </summary>
    public class PanelSpawns : UIBase
    {
        [SerializeField] private TextMeshProUGUI info;
        [SerializeField] private Transform spawnsRoot;

        private DataSlots dataSlots;
        private List<ItemSpawnMergeGames> spawns;

        private int lastFramesCount;
        /// <summary>
        /// Last values written to the label; compared before rewriting it.
        /// </summary>
        private long lastBusy;
        private long lastMax;

        private void Start()
        {
            Initial();
        }

        private void OnDestroy()
        {
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection -= UpdateSpawns;
            }
        }

        private void Initial()
        {
            // OnDestroy unsubscribes only when this lookup found the slots data.
            dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection += UpdateSpawns;
                spawns = new List<ItemSpawnMergeGames>();
                UpdateSpawns();
            }
        }

        /// <summary>
        /// обновить лодки.
        /// </summary>
        private void UpdateSpawns()
        {
            int busy = 0;
            foreach (DataSlot item in dataSlots.Items)
            {
                if (!item.UnitId.IsNullOrEmpty() && item.State == UnitState.Busy)
                {
                    busy++;
                }
            }

            int count = spawns.Count;
            // Indicators are only ever added. When Spawns is below the list size, delta is
            // negative, the loop runs zero times and the existing indicators stay.
            if (count != dataSlots.Spawns)
            {
                long delta = dataSlots.Spawns - count;
                for (int i = 0; i < delta; i++)
                {
                    // The flag passed at creation is overwritten by the loop below, which sets
                    // every indicator from its list position.
                    spawns.Add(ExtensionMethods.Create<ItemSpawnMergeGames>(UIItemType.ItemSpawn, spawnsRoot, i < busy));
                }
            }

            for (int i = 0; i < spawns.Count; i++)
            {
                // Indicator i is in use when i < busy; e.g. with busy 2 and 4 indicators, only 0
                // and 1 are set.
                spawns[i].Initialize(i < busy);
            }

            if (lastBusy != busy || lastMax != dataSlots.Spawns)
            {
                lastBusy = busy;
                lastMax = dataSlots.Spawns;
                // Shows e.g. "2/4" for 2 busy slots out of 4 spawns.
                info.text = $"{busy}/{dataSlots.Spawns}";
            }
        }
    }
}
