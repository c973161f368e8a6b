/*
 * A grid slot that hosts a unit view and accepts dragged units. Initialize sizes the layout from
 * two ints and binds the slot data. With no slot data it shows an "add" slot, and clicking that
 * requests the VIP page. OnChangeItem runs on each data change: it rebuilds the unit view when the
 * slot's unit id differs from the shown one, refreshes it otherwise, and fades busy units.
 */
using System;
using CyreLor;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSlotMergeGames : UIBase, IUIItem, IDroppableObject
	{
		[SerializeField]
		private LayoutElement layoutElement;
		[SerializeField]
		private Image normalSlot;
		[SerializeField]
		private Image addSlot;
		[SerializeField, SoundMixerSelector(SoundMixer.UI)] 
		private int soundPutUnitToSlot = 13;
		[SerializeField]
		private RectTransform unitRoot;
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private Button button;

		private ItemUnitMergeGames unit;
		public DataSlot DataSlot
		{
			get; private set;
		}

		public int ID
		{
			get;
			set;
		}

		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemSlot;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}

		public void Initialize(object[] parameters)
		{
			layoutElement.preferredWidth = parameters.Get<int>(0);
			layoutElement.preferredHeight = parameters.Get<int>(1);			
			DataSlot = parameters.Get<DataSlot>(0);
			if (DataSlot != null)
			{
				DataSlot.OnChangedItem += OnChangeItem;
				
			}
			normalSlot.gameObject.SetActive(DataSlot != null);
			addSlot.gameObject.SetActive(DataSlot == null);
			OnChangeItem();

			if (DataSlot != null)
			{
				name = "Slot[" + DataSlot.Id + "]";
			}
			else
			{
				name = name = "Slot[+]";
			}

			if (button != null && DataSlot == null)
				button.onClick.AddListener(OnClick);
			
		}

		private void OnDestroy()
		{
			if (DataSlot != null)
			{
				DataSlot.OnChangedItem -= OnChangeItem;
			}
		}

		private void OnClick()
		{
			if (DataSlot == null)
			{
				StaticType.UI.Reaction(Message.RequestPage, Page.VIP);
			}
		}
		
		private void OnChangeItem()
		{
			// The view is rebuilt when nothing is shown or the shown unit id no longer matches the
			// slot; when the ids still match, only its info is refreshed.
			if (unit == null || unit.UnitId != DataSlot.UnitId)
			{
				if (unit != null)
				{
					unit.DestroySelf();
					unit = null;
				}
				if (DataSlot != null &&  DataSlot.UnitId != null)
				{
					unit = UIItemType.ItemUnit.Create<ItemUnitMergeGames>(unitRoot, DataSlot);
				}
			}
			else if (unit != null)
			{
				unit.UpdateInfo();
			}
			if (canvasGroup != null)
			{
				// A slot whose unit is Busy is drawn at 30% alpha; every other case is fully
				// opaque.
				canvasGroup.alpha = (DataSlot != null && !DataSlot.UnitId.IsNullOrEmpty() && DataSlot.State == UnitState.Busy) ? .3f : 1f;
			}
		}

		public void Move(int index)
		{
			
		}

		public void OnDrop()
		{
			StaticType.DragAndDropController.Instance<IDragAndDropController>().DropObject(this);
		}

		public void OnDropObject(IDraggableObject draggableObject)
		{
			// Drops onto an occupied slot are ignored, and so are all drops before the tutorial is
			// completed.
			if (DataSlot.UnitId != null)
			{
				return;
			}

			if (!DataTutorial.IsCompleted)
			{
				return;
			}

			if (draggableObject.Type == DraggableObjectType.Unit)
			{
				
				{
					// This local is the dragged unit's view, not the slot's own unit field.
					var unit = (ItemUnitMergeGames)draggableObject;
					// The target slot takes the source slot's unit id first; clearing the source
					// before this would pass null.
					DataSlot.SetUnit(unit.DataSlot.UnitId, UnitAction.Moved);
					
					unit.DataSlot.SetUnit(null, UnitAction.Removed);

					StaticType.Sounds.Instance<ISounds>().Play(soundPutUnitToSlot);
				}
			}
		}
	}
}
