/*
 * A button view that only reports its ID and item type; Initialize ignores its parameters, so
 * nothing is drawn from data.
 */
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing.Extension;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSpecButtonMergeGames : UIBase, IUIItem
	{
		[SerializeField]
		private Image backImage;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private TextMeshProUGUI text;
		[SerializeField]
		private Button button;

		string backImagePath = "";
		string iconPath = "";

		/// <summary>
		/// Starts at -1 until a caller assigns an ID.
		/// </summary>
		int id = -1;
		
		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		
		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemSpecButton;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}
		
		public void Initialize(object[] parameters)
		{
		}

		public void Move(int index)
		{
		}
	}
}
