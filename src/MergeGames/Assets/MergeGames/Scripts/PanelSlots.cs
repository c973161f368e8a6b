/*
 * Lays out the board's slots as rows of slot items, plus an extra empty slot when conditions
 * allow. Initial looks up the VIP purchase, slot and tutorial data, subscribes UpdateSlots to slot
 * collection changes and builds once, and OnDestroy unsubscribes. UpdateSlots rebuilds everything
 * from scratch, but only when the number of slot items differs from the data, sizing a roughly
 * square grid to fit root. Dictionary maps each DataSlot to its current item.
 */
using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class PanelSlots : UIBase
    {
        [SerializeField] private RectTransform root;
        [SerializeField] private VerticalLayoutGroup verticalLayoutGroup;

        /// <summary>
        /// Id of the purchase record whose Count decides whether the extra slot is shown.
        /// </summary>
        [SerializeField] private string dataVipId = "zalrarel.mergeship.purchases.vip";

        private List<IUIItem> slotsRows = null;

        private DataPurchase dataVip;
        private DataSlots dataSlots;
        private DataTutorial dataTutorial;

        private List<ItemSlotMergeGames> slots;
        private ItemSlotMergeGames slotPlus;

        private int countInRow;

        private Dictionary<DataSlot, ItemSlotMergeGames> dictionary;

        /// <summary>
        /// Each read rewrites entries from the current slot items but never removes keys.
        /// </summary>
        public Dictionary<DataSlot, ItemSlotMergeGames> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<DataSlot, ItemSlotMergeGames>();
                }

                foreach (var item in slots)
                {
                    dictionary[item.DataSlot] = item;
                }

                return dictionary;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            Initial();
        }

        private void Initial()
        {
            slotsRows = new List<IUIItem>();
            slots = new List<ItemSlotMergeGames>();

            dataVip = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataVipId);
            dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            dataTutorial = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");

            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection += UpdateSlots;
                UpdateSlots();
            }
        }

        private void OnDestroy()
        {
            if (dataSlots != null)
            {
                dataSlots.OnChangedCollection -= UpdateSlots;
            }
        }

        private ItemSlotMergeGames CreateSlot(ItemSlotsRowMergeGames slotRow, Data slot, int width, int height)
        {
            return ExtensionMethods.Create<ItemSlotMergeGames>(UIItemType.ItemSlot, slotRow.transform, slot, width, height);
        }

        private ItemSlotsRowMergeGames CreateRow()
        {
            var row = ExtensionMethods.Create<ItemSlotsRowMergeGames>(UIItemType.ItemSlotsRow, root, slotsRows.Count);

            slotsRows.Add(row);

            return row;
        }

        private void UpdateSlots()
        {
            // Rebuilds only when the count changes; a collection change that keeps the same count
            // leaves the existing items in place.
            if (slots.Count == dataSlots.Items.Count)
                return;

            // destroy old slots
            if (slots != null)
            {
                foreach (var slot in slots)
                {
                    slot.DestroySelf();
                }

                slots.Clear();
            }

            if (slotsRows != null)
            {
                foreach (var row in slotsRows)
                {
                    row.DestroySelf();
                }

                slotsRows.Clear();
            }

            if (slotPlus != null)
            {
                slotPlus.DestroySelf();
                slotPlus = null;
            }

            // calculate some
            int count = dataSlots.Items.Count >= dataSlots.Reference.MaxSlots ? 
                dataSlots.Items.Count : 
                dataSlots.Items.Count + 1;

            // For 8 cells, rows = ceil(sqrt 8) = 3 and columns = ceil(8/3) = 3. The Max keeps rows
            // at 1 or more, so the division below is never by zero.
            int rows_count = Mathf.Max(Mathf.CeilToInt(Mathf.Sqrt(count)), 1); // find how many rows do we have
            int columns_count = Mathf.CeilToInt((float)count / (float)rows_count);

            // Each cell size is root's size minus the gaps, divided evenly, and the layout group's
            // spacing is used in both directions. With a 600x400 root, spacing 10 and a 3x3 grid,
            // width is (600-20)/3 = 193 and height is (400-20)/3 = 126.
            int row_width = (int)((root.rect.width - verticalLayoutGroup.spacing * (columns_count - 1)) / (float)columns_count);
            int row_height = (int)((root.rect.height - verticalLayoutGroup.spacing * (rows_count - 1)) / (float)rows_count);

            int size = Mathf.Min(row_width, row_height);

            // Boards of up to five slots use square cells of the smaller size (126 in the
            // example); larger boards keep separate width and height.
            if (dataSlots.Items.Count <= 5)
            {
                row_width = size;
                row_height = size;
            }

            countInRow = 0;

            var currentRow = CreateRow();

            // Fills rows left to right, starting a new row each time columns_count slots have been
            // placed.
            foreach (var item in dataSlots.Items)
            {
                if (countInRow >= columns_count)
                {
                    currentRow = CreateRow();
                    countInRow = 0;
                }

                slots.Add(CreateSlot(currentRow, item, row_width, row_height));
                ++countInRow;
            }

            // The extra slot is created from null data and appears only when the VIP purchase
            // Count is 0 and the main tutorial is complete. It goes into a new row when the last
            // row is full.
            if (dataVip.Count == 0 && dataTutorial.IsCompleted)
            {
                if (countInRow >= columns_count)
                {
                    currentRow = CreateRow();
                }

                slotPlus = CreateSlot(currentRow, null, row_width, row_height);
            }
            else
            {
                if (slotPlus != null)
                {
                    slotPlus.DestroySelf();
                    slotPlus = null;
                }
            }
        }

        private void UpdateVIP()
        {

        }
    }
}
