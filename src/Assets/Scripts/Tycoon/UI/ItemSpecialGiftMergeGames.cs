/*
 * Shows a special gift reward: Initialize reads the reward from the first parameter, loads its
 * icon sprite and shows its translated TextRight.
 */
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class ItemSpecialGiftMergeGames : UIBase, IUIItem
	{
		[SerializeField]
		private Image icon;
		[SerializeField]
		private TextMeshProUGUI boostInfoText;

		private ReferenceRewardUniversal reward;

		private int id = -1;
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
				return UIItemType.ItemSpecialGift;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}

		public void Initialize(object[] parameters)
		{
			reward = parameters.Get<ReferenceRewardUniversal>(0);
			if (icon != null)
			{
				// The current sprite is kept when loading fails.
				Sprite iconSprite = ResourcesLoader.Load<Sprite>(reward.Icon);
				if (iconSprite != null)
				{
					icon.sprite = iconSprite;
				}
			}

			if (boostInfoText != null)
			{
				boostInfoText.text = reward.TextRight.Translate();
			}
		}

		public void Move(int index)
		{
		}
	}
}
