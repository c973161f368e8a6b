/*
 * Drop target with a toggle that puts units into the Busy state. Dropping a unit marks its slot
 * Busy only while fewer busy units exist than the slot collection's Spawns count. The slot
 * collection is fetched in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSpawnMergeGames : UIBase, IUIItem, IDroppableObject
	{
		[SerializeField]
		private Toggle toggle;

		private DataSlots dataSlots;
		
		public int ID
		{
			get;
			set;
		}

		private void Start()
		{
			dataSlots = GetDatas<DataSlots>(ReferenceType.Slots);
		}

		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemSpawn;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}

		public void Initialize(params object[] parameters)
		{
			toggle.isOn = parameters.Get<bool>(0);
		}

		public void SetActive(bool value)
		{
			toggle.isOn = value;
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
			if (draggableObject.Type == DraggableObjectType.Unit)
			{
				if (!CheckAvailable())
				{
					return;
				}

				((ItemUnitMergeGames) draggableObject).DataSlot.SetState(UnitState.Busy);
			}
		}

		/// <summary>
		/// Counts slots that hold a unit in the Busy state and compares that count with Spawns.
		/// Example: Spawns 2 and one busy unit gives 2 &gt; 1, so the drop is allowed; with two
		/// busy units, 2 &gt; 2 fails and the drop is ignored.
		/// </summary>
		private bool CheckAvailable()
		{
			var count = 0;
			foreach (DataSlot slot in dataSlots.Items)
			{
				if (slot.DataUnit != null && slot.State == UnitState.Busy)
				{
					count++;
				}
			}
			return (dataSlots.Spawns > count);
		}
	}
}
