/*
 * Shop card for one merge unit. Initialize takes the unit data and two window callbacks, then
 * subscribes to unit changes and to resource changes so affordability stays current. UpdateItem
 * redraws the name, icon, level, sale badge and characteristics, then passes the affordability
 * result to UpdateButton. UpdateButton swaps the button area between a price view and a
 * requirement view. isPriceButton records which kind is currently held in buttonBuyItem. A click
 * runs a scale tween handed OnBuyClick; that method buys into a free slot, reports that no slot is
 * free, or opens the gem shop.
 */
using System;
using System.Collections.Generic;
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CyreLor.UI
{
	public class ItemShopUnitMergeGames : UIBase, IUIItem
	{
		[SerializeField]
		private TextMeshProUGUI unitName;

		[SerializeField]
		private Image unitIcon;

		[SerializeField]
		private TextMeshProUGUI saleText;

		[SerializeField]
		private RectTransform saleIcon;

		[SerializeField]
		private RectTransform charactersPlacer;
		
		[Space]
		[SerializeField]
		private Button buttonBuy;

		[SerializeField]
		private Image btnBackImage;
		[SerializeField]
		private Sprite imgGoldPriceButton;
		[SerializeField]
		private Sprite imgGemPriceButton;
		[SerializeField]
		private Sprite imgADSPriceButton;
		[SerializeField]
		private Sprite imgUnavailableButton;

		[SerializeField]
		private RectTransform buyButtonPlacer;

		[SerializeField]
		private Image imageRequirement;
		
		[SerializeField]
		private Image backImage;
		
		[SerializeField]
		private RectTransform levelcontainer;
		
		[SerializeField]
		private TextMeshProUGUI levelText;

		private DataUnit unitData;

		private DataSlots dataSlots;

		private RequirementUnitLevel requirement;

		private DataResources dataResources;

		private IPrice priceInfo;
		private List<IUIItem> charDescriptors;

		private IUIItem buttonBuyItem;

		private string saleIconPath = "";
		private string unitIconPath = "";

		private long id = (long)-1;
		
		/// <summary>
		/// Tells UpdateButton what kind of view buttonBuyItem holds: true for a price view, false
		/// for a requirement view.
		/// </summary>
		private bool isPriceButton = true;

		/// <summary>
		/// Set once the placeholder characteristics have been replaced by the unit's real values,
		/// so the replacement happens only once.
		/// </summary>
		bool charsIsRedrawn;

		WindowShopMergeGame.ShowNoSlotCaptionDelegate onShowDelegate;
		WindowShopMergeGame.OpenGemShopWindow OpenGemShopWindow;

		private void OnDrawGizmos()
		{
			
			Vector3[] bCorners = new Vector3[4];
			rectTransform.GetWorldCorners(bCorners );
			
			Debug.DrawLine(bCorners[0], bCorners [1], Color.green);
			Debug.DrawLine(bCorners[1], bCorners [2], Color.green);
			Debug.DrawLine(bCorners[2], bCorners [3], Color.green);
			Debug.DrawLine(bCorners[3], bCorners [0], Color.green);
		}

		/// <summary>
		/// Unity returns corners in the order bottom-left, top-left, top-right, bottom-right, so
		/// this keeps the card active only while its vertical span overlaps the parent's. Example:
		/// parent y 0..100 and card y 90..150 gives 0 &lt;= 150 and 100 &gt;= 90, so the card is
		/// active; a card at y 120..180 fails 100 &gt;= 120 and is hidden.
		/// </summary>
		public void SetVisibleInRect(RectTransform parentRect)
		{
			Vector3[] bCorners = new Vector3[4];
			rectTransform.GetWorldCorners(bCorners);

			Vector3[] vCorners = new Vector3[4];
			parentRect.GetWorldCorners(vCorners );
			
			gameObject.SetActive(vCorners[0].y <= bCorners[2].y && vCorners[2].y >= bCorners[0].y);
		}
		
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
				return UIItemType.ItemShopUnit;
			}
		}

		public void DestroySelf()
		{
			Destroy(gameObject);
		}

		public void Initialize(object[] parameters)
		{
			unitData = parameters.Get<DataUnit>(0);
			unitData.OnChangedItem += UpdateItem;
			dataSlots = GetDatas<DataSlots>(ReferenceType.Slots);
			onShowDelegate = parameters.Get<WindowShopMergeGame.ShowNoSlotCaptionDelegate>(0);
			OpenGemShopWindow = parameters.Get<WindowShopMergeGame.OpenGemShopWindow>(0);

			// The id exposed through ID is the unit's BuyNumber, cast down to int.
			id = unitData.BuyNumber;
			UpdateItem();
			buttonBuy.onClick.AddListener( TweenBuyButton );

			UpdateCharacters();

			if (dataResources == null)
			{
				dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
			}
			// OnEnable also adds this handler and OnDisable removes it, so the subscription
			// follows the card's active state after the first setup.
			dataResources.OnChangedCollection += UpdateItem;
		}

		void OnEnable()
		{
			if (dataResources != null)
			{
				dataResources.OnChangedCollection += UpdateItem;
			}

			// unitData is null before Initialize, so enabling an uninitialised card skips the
			// redraw.
			if (unitData != null)
            {
				UpdateItem();
            }
		}

		void OnDisable()
		{
			if (dataResources != null)
			{
				dataResources.OnChangedCollection -= UpdateItem;
			}
		}

		void UpdateCharacters()
		{
			// On first call, two placeholder rows (speed, earning) are created with value 0 and
			// the inactive flag.
			if (charDescriptors == null)
			{
				charDescriptors = new List<IUIItem>();
				charDescriptors.Add(CreateCharacterView("character_speed".Translate(), 0f, true));
				charDescriptors.Add(CreateCharacterView("character_earning".Translate(), 0f, true));
				charsIsRedrawn = false;
			}
			// Once the unit is owned, the placeholders are destroyed and replaced with the real
			// earning and speed percentages from the unit's reference settings; charsIsRedrawn
			// stops this from repeating on later updates.
			if (unitData.OwnNumber != 0 && !charsIsRedrawn)
			{
				if (charDescriptors != null)
				{
					foreach (var item in charDescriptors)
					{
						item.DestroySelf();
					}
					charDescriptors.Clear();
				}
				charDescriptors.Add(CreateCharacterView("character_earning".Translate(), unitData.Reference.Settings[SettingName.Earning].Percent));
				charDescriptors.Add(CreateCharacterView("character_speed".Translate(), unitData.Reference.Settings[SettingName.Speed].Percent));
				charsIsRedrawn= true;
			}
			
		}

		private IUIItem CreateCharacterView(string charLabel, float charValue,bool isUnactive = false)
		{
			return UIItemType.ItemCharacterView.Create(charactersPlacer, new object[] { charLabel, charValue, isUnactive });
		}

		/// <summary>
		/// A gem price always gets the gem sprite. A gold price gets the gold sprite only when the
		/// Payer can afford it, and the unavailable sprite otherwise. Any other resource id gets
		/// the ads sprite.
		/// </summary>
		private void UpdateButtonIcon(IPrice _price)
		{
			if (_price.ResourceId == "resources.gems")
			{
				btnBackImage.sprite = imgGemPriceButton;
			}
			else if (_price.ResourceId == "resources.gold")
			{
				 if(_price.Check(Payer))
					btnBackImage.sprite = imgGoldPriceButton;
				 else
					btnBackImage.sprite = imgUnavailableButton;
			}
			else
			{
				btnBackImage.sprite = imgADSPriceButton;
			}
		}

		private IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
		{
			var itemPricce = UIItemType.ItemPriceViewUnit.Create(parent, new object[] { _price, payer });
			UpdateButtonIcon(_price);
			return itemPricce;
		}

		private IUIItem CreateButtonRequirement(RequirementUnitLevel _requirement, IPayer _payer, RectTransform _buyButtonPlacer)
		{
			return UIItemType.ItemRequirement.Create(_buyButtonPlacer, new object[] { _requirement, _payer });
		}



		private void OnDestroy()
		{
			if (unitData != null)
			{
				unitData.OnChangedItem -= UpdateItem;
			}
			if (dataResources != null)
			{
				dataResources.OnChangedCollection -= UpdateItem;
			}
		}

		public void UpdateItem()
		{
			priceInfo = unitData.Reference.GetPrice(Payer);
			requirement = unitData.Reference.Requrement;

			if (levelText != null)
			{
				levelText.text = unitData.Reference.Level.ToString();
			}

			if (unitName != null)
			{
				// The real name is hidden until at least one unit has been owned.
				if (unitData.OwnNumber == 0)
					unitName.text = "??????";
				else
					unitName.text = unitData.Reference.Name.Translate();
			}

			Sprite iconSprite = null;
			
			// The full icon is shown when the requirement is met or the unit is owned; otherwise
			// the hidden icon is used.
			if (requirement.Check(Payer) || unitData.OwnNumber > 0)
				iconSprite = ResourcesLoader.Load<Sprite>(unitData.Reference.Icon);
			else
				iconSprite = ResourcesLoader.Load<Sprite>(unitData.Reference.IconHidden);

			if (iconSprite != null)
			{
				unitIcon.sprite = iconSprite;
			}

			backImage.enabled = unitData.OwnNumber > 0;
			// If the back sprite fails to load, the current sprite is kept.
			backImage.sprite = ResourcesLoader.Load<Sprite>(unitData.Reference.IconBack) ?? backImage.sprite;

			if (levelcontainer != null)
			{
				levelcontainer.gameObject.SetActive(unitData.OwnNumber > 0);
			}

			saleIcon.gameObject.SetActive(!unitData.Bonus.IsNullOrEmpty());
			if (!unitData.Bonus.IsNullOrEmpty() )
			{
				if (saleText != null)
				{
					saleText.text = unitData.Bonus;
				}
			}

			// An ads price always counts as affordable for the button; every other price asks the
			// Payer.
			UpdateButton(priceInfo.ResourceId == "resources.ads" ? true : priceInfo.Check(Payer));
			UpdateCharacters();
		}

		private void UpdateButton(bool priceCheck)
		{
			// When the requirement passes, the area needs a price view. A requirement view left
			// there is destroyed and replaced, and an existing price view is updated in place. The
			// else branch mirrors this for the requirement view.
			if (requirement.Check(Payer))
			{
				if (buttonBuyItem == null || !isPriceButton)
				{
					if (!isPriceButton && buttonBuyItem != null)
					{
						buttonBuyItem.DestroySelf();
						buttonBuyItem = null;
					}

					buttonBuyItem = CreateButtonBuy(priceInfo, Payer, buyButtonPlacer);
				}
				else
				{
					((ItemPriceViewMergeGames) buttonBuyItem).UpdateItem(priceInfo);
					UpdateButtonIcon(priceInfo);
				}

				// A gem price stays clickable even when unaffordable, because OnBuyClick then
				// opens the gem shop window.
				buttonBuy.interactable = (priceInfo != null && priceCheck) || priceInfo.ResourceId == "resources.gems";

				isPriceButton = true;
			}
			else
			{
				buttonBuy.interactable = false;
				if (buttonBuyItem == null || isPriceButton)
				{
					if (isPriceButton && buttonBuyItem != null)
					{
						buttonBuyItem.DestroySelf();
						buttonBuyItem = null;
					}

					buttonBuyItem = CreateButtonRequirement(requirement, Payer, buyButtonPlacer);
				}
				else
				{
					((ItemRequirementViewMergeGames) buttonBuyItem).UpdateItem(requirement);
				}

				if (imageRequirement)
				{
					Sprite iconSprite = ResourcesLoader.Load<Sprite>(requirement.Icon);
					if (iconSprite != null)
					{
						imageRequirement.sprite = iconSprite;
					}
				}

				// Recorded after the swap so the next call knows a requirement view is in
				// buttonBuyItem.
				isPriceButton = false;
			}
		}

		private void TweenBuyButton()
		{
			buttonBuy.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
		}

		private void OnBuyClick()
		{
			// An affordable purchase needs a free slot: with one, the buy reaction is sent and the
			// card redraws; without one, the no-slot callback runs. An unaffordable gem price
			// opens the gem shop, and other unaffordable prices do nothing.
			if (priceInfo.Check(Payer))
			{
                if (dataSlots.GetFree() != null)
                {
					StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.Units, unitData.ReferenceId);
					UpdateItem();
				}
                else
                {
					onShowDelegate.Invoke();
                }
				return;
			}
			if (priceInfo.ResourceId == "resources.gems") 
				OpenGemShopWindow.Invoke();
		}

		public void Move(int index)
		{
		}

	}
}
