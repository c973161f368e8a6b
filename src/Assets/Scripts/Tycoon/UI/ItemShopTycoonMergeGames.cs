/*
 * Shows one permanent-bonus upgrade in the tycoon shop. Initialize takes the bonus data, wires the
 * buy button and subscribes to the data's change event. UpdateItem redraws the icon, name, level,
 * the from/to percentages and the price view. The price view is created on the first priced draw
 * and updated in place after that. A buy click sends the ItemShopBuy reaction with the bonus
 * reference id and redraws at once; later changes arrive through OnChangedItem.
 */
using System;
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CyreLor.UI
{
	public class ItemShopTycoonMergeGames : UIBase, IUIItem
	{
		[SerializeField]
		private Image unitIcon;
		[Space]
		[SerializeField]
		private TextMeshProUGUI descriptionText;
		[SerializeField]
		private TextMeshProUGUI levelText;
		[SerializeField]
		private TextMeshProUGUI amountFromText;
		[SerializeField]
		private TextMeshProUGUI amountToText;
		[SerializeField]
		private TextMeshProUGUI buttonBuyText;		
		[Space]
		[SerializeField]
		private RectTransform itemPricePlacer;
		[SerializeField]
		private Button buyButton;
		[Space]
		[SerializeField]
		private TextMeshProUGUI saleText;
		[SerializeField]
		private Image saleIcon;		
		
		private DataPermanentBonus bonuses;
		
		private IPrice priceInfo;

		/// <summary>
		/// Price view built lazily by UpdateItem; it stays null until a grade that still has a
		/// price is drawn, so later draws can update it instead of creating a second one.
		/// </summary>
		IUIItem priceViewVerticalItem;

		private string saleIconPath = "";

		public int ID
		{
			get
			{
				return (int) id;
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
				return UIItemType.ItemShopTycoon;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}

		public void Initialize(object[] parameters)
		{
			bonuses = parameters.Get<DataPermanentBonus>(0);
			buyButton.onClick.AddListener(OnBuyClick);
			// This subscription is removed in OnDestroy; without that, the data object would keep
			// calling into a destroyed view.
			bonuses.OnChangedItem += UpdateItem;
			UpdateItem(bonuses);
		}

		private void UpdateItem()
		{
			UpdateItem(bonuses);
		}
		
		private IUIItem CreateItemPrice(IPrice _price, IPayer payer, RectTransform parent)
		{
			return UIItemType.ItemPriceTycoonView.Create(parent, new object[] { _price, payer });
		}

		private void OnDestroy()
		{
			if (bonuses != null)
			{
				bonuses.OnChangedItem -= UpdateItem;
			}
		}

		private long id = -1;

		public void UpdateItem(Data newBonusesData)
		{
			DataPermanentBonus bonusData = (DataPermanentBonus)newBonusesData;
			// currentGrade is read from NextGrade and nextGrade from CurrentGrade, and the rest of
			// the method uses them in that sense: currentGrade is the grade offered for purchase
			// and nextGrade the grade already held.
			var currentGrade = bonusData.NextGrade;
			var nextGrade = bonusData.CurrentGrade;
			bool isDone = false;
			// With nothing left to buy, the held grade is drawn in its place and isDone later
			// routes to the max-level branch.
			if (currentGrade == null)
			{
				isDone = true;
				currentGrade = nextGrade;
			}

			if (currentGrade != null)
			{
				priceInfo = currentGrade.Price;

				Sprite iconSprite = ResourcesLoader.Load<Sprite>(currentGrade.Icon);
				if (iconSprite != null)
				{
					unitIcon.sprite = iconSprite;
				}

				iconSprite = ResourcesLoader.Load<Sprite>(saleIconPath);
				if (iconSprite != null)
				{
					saleIcon.sprite = iconSprite;
				}
			
				if (descriptionText != null)
				{
					descriptionText.text = currentGrade.Name.Translate();
				}

				if (saleText != null)
				{
					saleText.text = "0%";
				}

				if (levelText != null)
				{
					levelText.text = "c_level_full".Translate() + " " + currentGrade.Level;
				}

				// The "from" percentage comes from the first setting item of the held grade and
				// the "to" percentage from the grade on offer; if nothing is held yet, the "from"
				// text keeps its previous content.
				if (nextGrade != null)
				{
					var currValue = nextGrade.Settings.Items[0];
					amountFromText.text = currValue.ToPercent() + "%";
				}

				if (currentGrade != null)
				{
					var forParams = currentGrade.Settings.Items[0];
					amountToText.text = forParams.ToPercent() + "%";
				}

				// The price view is shown only while a grade can still be bought; isDone or a
				// missing price falls through to the max-level state.
				if (priceInfo != null && !isDone)
				{
					if (priceViewVerticalItem == null)
					{
						priceViewVerticalItem = CreateItemPrice(priceInfo, Payer, itemPricePlacer);
					}
					else
						((ItemPriceViewMergeGames)priceViewVerticalItem).UpdateItem(priceInfo);

					// The button is only clickable when the Payer can cover the price right now.
					buyButton.interactable = priceInfo.Check(Payer) && currentGrade != null;
					buttonBuyText.text = "c_level_up".Translate();
				}
				else
				{
					buttonBuyText.text = "c_max_level".Translate();
					// This method never re-activates the placer, so once max level is shown the
					// price area stays hidden.
					itemPricePlacer.gameObject.SetActive(false);
					buyButton.interactable = false;
				}
			}
		}

		private void TweenBuyButton()
		{
			buyButton.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
		}

		private void OnBuyClick()
		{
			// Redraws immediately after sending the reaction instead of waiting for OnChangedItem.
			StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.PermatentBonuses, bonuses.ReferenceId);
			UpdateItem(bonuses);
		}

		public void Move(int index)
		{
		}
	}
}
