/*
 * Shows a spin price. Initialize reads the price, names the object after the item type and price
 * id (for example "ItemSpin[id]"), and fills the translated amount text and the currency icon.
 * SetValue can later overwrite the amount text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSpinMergeGames : UIBase, IUIItem
	{
		[SerializeField]
		private TextMeshProUGUI priceText;
		[SerializeField]
		private Image valutaIcon;

		private IPrice price;
		private IPayer payer;

		private string iconPath = "";

		public int ID
		{
			get;
			set;
		}

		public UIItemType ItemType
		{
			get
			{
				return UIItemType.ItemSpin;
			}
		}

		public void DestroySelf()
		{
			if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}

		public void Initialize(object[] parameters)
		{
			price = parameters.Get<IPrice>(0);
			name = ItemType + "[" + price.Id + "]";
			// The payer stored here comes from the common profile, while the amount text below is
			// computed with the Payer property.
			payer = StaticType.ProfileCommon.Instance<IProfileCommon>();

			iconPath = price.Icon;

			if (priceText != null)
			{
				priceText.text = price.GetAmountString(Payer).Translate();
			}

			if (valutaIcon != null)
			{
				Sprite icon = ResourcesLoader.Load<Sprite>(iconPath);
				if (icon != null)
				{
					valutaIcon.sprite = icon;
				}
			}
		}

		/// <summary>
		/// Replaces the amount text directly, with no translation.
		/// </summary>
		public void SetValue(string value)
		{
			priceText.text = value;
		}

		public void Move(int index)
		{
		}
	}
}
