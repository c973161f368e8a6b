/*
 * Names a slot row as "Row[n]" from its first int parameter, e.g. Row[2]; it has no other
 * behaviour.
 */
using CyreLor;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSlotsRowMergeGames : UIBase, IUIItem
	{
		public int ID
		{
			get;
			set;
		}

		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemSlotsRow;
			}
		}

		public void AddSlot()
		{
			
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}
		
		public void Initialize(object[] parameters)
		{
			name = "Row[" + parameters.Get<int>(0) + "]";
		}

		public void Move(int index)
		{
		}
	}
}
