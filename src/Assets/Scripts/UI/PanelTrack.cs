/*
 * Keeps the track rows in step with the slots data. On each collection change it grows the way
 * rows up to DataSlots.Spawns and then walks the slots. A Busy slot with no view gets a new unit
 * view on a free way. A slot that is no longer Busy but still has a view frees its way and
 * destroys the view. The items map (slot to view) and each way's Unit reference must always be
 * changed together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель колей.
    /// </summary>
    public class PanelTrack : UIBase, IDroppableObject
    {
        [SerializeField] private Transform waysRoot;

        private DataSlots dataSlots;
        private List<ItemWayMergeGames> ways;
        /// <summary>
        /// Holds the view for each slot seen as Busy and not yet released; UpdateSlots keys off it
        /// to avoid creating a second view.
        /// </summary>
        private Dictionary<DataSlot, ItemUnitSpawnMergeGames> items = new Dictionary<DataSlot, ItemUnitSpawnMergeGames>();

        private int lastFramesCount;
        /// <summary>
        /// True only during the first UpdateSlots pass; passed to every unit view created in that
        /// pass, then cleared.
        /// </summary>
        private bool firstUpdate = true;

        private void Start()
        {
            dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection += UpdateWays;
                // Initial sync so rows and views match the data present at start.
                UpdateWays();
            }
        }

        private void OnDestroy()
        {
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection -= UpdateWays;
            }
        }

        /// <summary>
        /// обновить колеи.
        /// </summary>
        private void UpdateWays()
        {
            // The busy count is used only as the creation flag of new rows.
            int busy = 0;
            foreach (DataSlot item in dataSlots.Items)
            {
                if (!item.UnitId.IsNullOrEmpty() && item.State == UnitState.Busy)
                {
                    busy++;
                }
            }

            if (ways == null)
            {
                ways = new List<ItemWayMergeGames>();
            }

            if (ways.Count > 0)
            {
                for (int i = 0; i < ways.Count; i++)
                {
                    // Row opacity follows whether a unit view is attached, not the busy count.
                    ways[i].SetActive(ways[i].Unit != null);
                }
            }

            // Rows are only added: e.g. with 3 rows and Spawns 5, rows 3 and 4 are created and get
            // (i < busy, i), so the row index drives the striped background.
            for (int i = ways.Count; i < dataSlots.Spawns; i++)
            {
                ways.Add(ExtensionMethods.Create<ItemWayMergeGames>(UIItemType.ItemWay, waysRoot, i < busy, i));
            }

            // Runs after rows are created so GetFreeWay can choose among them.
            UpdateSlots();
        }

        /// <summary>
        /// найти свободную колею.
        /// </summary>
        private ItemWayMergeGames GetFreeWay()
        {
            // Picks the middle free row. With 5 free rows it returns index 2, with 4 index 2, with
            // 1 index 0, and with none it returns null.
            var freeWays = new List<ItemWayMergeGames>();
            foreach (var way in ways)
            {
                if (way.Unit == null)
                {
                    freeWays.Add(way);
                }
            }

            if (freeWays.Count > 0)
            {
                return freeWays[freeWays.Count == 1 ? 0 : freeWays.Count / 2];
            }

            return null;
        }

        private IEnumerator SetWay(DataSlot dataSlot)
        {
            yield return new WaitForSeconds(Random.Range(0.25f, 1f));
        }

        #region Implementation of IDroppableObject

        /// <summary>
        /// произошло событие сбрасывания.
        /// </summary>
        public void OnDrop()
        {
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        }

        /// <summary>
        /// произошло событие сбрасывания с объектом <paramref name="draggableObject"/>.
        /// </summary>
        /// <param name="draggableObject">перетаскиваемый объект.</param>
        public void OnDropObject(IDraggableObject draggableObject)
        {
            // Same unit-drop rule as a single row: only units, and only when the slots data has a
            // free way.
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                if (!dataSlots.HasFreeWay)
                {
                    return;
                }

                var unit = draggableObject as ItemUnitMergeGames;
                unit.PutIntoWay();
            }
        }
        #endregion

        /// <summary>
        /// обновить слоты.
        /// </summary>
        private void UpdateSlots()
        {
            foreach (DataSlot slot in dataSlots.Items)
            {
                ItemUnitSpawnMergeGames unit = null;
                // Busy slots without a view get one; slots that already have a view are left
                // alone.
                if (slot.State == UnitState.Busy)
                {
                    if (!items.TryGetValue(slot, out unit))
                    {
                        var way = GetFreeWay();
                        // Requires at least one row without a unit. The view is created under that
                        // row's unit root and given the row's Way.
                        unit = ExtensionMethods.Create<ItemUnitSpawnMergeGames>(UIItemType.ItemUnitSpawn, way.UnitsRoot, slot, way.Way, firstUpdate);
                        items[slot] = unit;
                        way.Unit = unit;
                        way.SetActive(true);
                    }
                }
                else if (items.TryGetValue(slot, out unit))
                {
                    // Finds the row that holds this view; only the first match is cleared and
                    // dimmed.
                    foreach (var way in ways)
                    {
                        if (way.Unit == unit)
                        {
                            way.Unit = null;
                            way.SetActive(false);
                            break;
                        }
                    }

                    unit.DestroySelf();
                    // Removing the entry lets the slot get a fresh view if it becomes Busy again.
                    items.Remove(slot);
                }
            }

            firstUpdate = false;
        }
    }
}
