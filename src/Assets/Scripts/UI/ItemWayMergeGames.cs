/*
 * Shows one track row that can hold a single spawned unit. The row is drawn at full opacity when
 * it holds a unit and at half opacity when it is empty. The track panel sets and clears the Unit
 * reference. Drops on the row go through the shared drag-and-drop controller, and the
 * unit-specific handling lives in OnDropObject.
 */
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель телеги.
    /// </summary>
    public class ItemWayMergeGames : UIBase, IUIItem, IDroppableObject
    {
        [SerializeField] private Transform unitsRoot;

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Way way;
        [SerializeField] private GameObject back;

        /// <summary>
        /// Loaded in Start; OnDropObject reads HasFreeWay from it before letting a unit onto a way.
        /// </summary>
        private DataSlots dataSlots;

        /// <summary>
        /// юнит.
        /// </summary>
        public ItemUnitSpawnMergeGames Unit { get; set; }

        /// <summary>
        /// корень юнита.
        /// </summary>
        public Transform UnitsRoot { get { return unitsRoot; } }
        /// <summary>
        /// колея.
        /// </summary>
        public Way Way { get { return way; } }

        public int ID { get; set; }

        private void Start()
        {
            dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
        }

        public UIItemType ItemType => UIItemType.ItemWay;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Expects parameters in the order (bool occupied, int row index), the same order the track
        /// panel passes when it creates rows.
        /// </summary>
        public void Initialize(params object[] parameters)
        {
            // The background shows only on even rows (0, 2, 4…), so neighbouring rows alternate.
            back.SetActive(parameters.Get<int>(1) % 2 == 0);
            canvasGroup.alpha = parameters.Get<bool>(0) ? 1f : 0.5f;
        }

        public void SetActive(bool value)
        {
            canvasGroup.alpha = value ? 1f : 0.5f;
        }

        /// <summary>
        /// двигать вправо.
        /// </summary>
        /// <param name="index">индекс перехода.</param>
        public void Move(int index)
        {
        }

        #region Implementation of IDroppableObject

        /// <summary>
        /// произошло событие сбрасывания.
        /// </summary>
        public void OnDrop()
        {
            // Hands this row to the shared controller instead of acting here; the dragged object
            // is dealt with in OnDropObject.
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        }

        /// <summary>
        /// произошло событие сбрасывания с объектом <paramref name="draggableObject"/>.
        /// </summary>
        /// <param name="draggableObject">перетаскиваемый объект.</param>
        public void OnDropObject(IDraggableObject draggableObject)
        {
            // Only unit drags are handled and other types are ignored; with no free way the drop
            // does nothing.
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                if (!dataSlots.HasFreeWay)
                {
                    return;
                }

                // A Unit-type drag is taken as an ItemUnitMergeGames, and the unit's own
                // PutIntoWay does the placement.
                var unit = draggableObject as ItemUnitMergeGames;
                unit.PutIntoWay();
            }
        }
        #endregion
    }
}
