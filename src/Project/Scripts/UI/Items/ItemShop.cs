/*
 * One clickable card in a shop list, driven by an IShopEntity. Initialize places the card in a
 * horizontal row and copies the entity's id, translated title, icon and shop type. It also
 * subscribes the UI service, so later clicks, double clicks, buys and selects reach that service
 * as messages carrying this card. SetShopItemStateIcon redraws the markers and price for the
 * entity's current state. It reads the player's credits from the profile service to decide whether
 * buying is possible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;


namespace CyreLor.UI
{
    [System.Serializable]
    public class ItemShop : UIBase, IItemShop
    {
        [SerializeField] int id;
        [SerializeField] Text title;
        [SerializeField] Image icon;
        [SerializeField] GameObject iconLocked;
        [SerializeField] GameObject iconSelected;
        [SerializeField] GameObject iconBorder;
        [SerializeField] GameObject iconNewOpen;
        [SerializeField] Text price;
        [SerializeField] GameObject iconNonMoney;
        [SerializeField] GameObject iconBuy;
        [SerializeField] Button buttonBuy;
        [SerializeField] GameObject iconBought;
        [SerializeField] Text level;

        /// <summary>
        /// Seconds after a first click during which a second click counts as a double click.
        /// </summary>
        [SerializeField] float doubleClickTime = 0.5f;

        ItemShopType itemType;
        public UIItemType ItemType { get { return UIItemType.ItemShop; } }


        bool isScroolItem = false;

        /// <summary>
        /// Listeners notified by Event; the UI service is added during Init.
        /// </summary>
        List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// True from a first click until doubleClickTime passes; DoubleClickFind sets and clears
        /// it.
        /// </summary>
        bool clicked = false;


        public bool IsScroolItem
        {
            get
            {
                return isScroolItem;
            }

            set
            {
                isScroolItem = value;
            }
        }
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

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public ItemShopType ItemShopType
        {
            get
            {
                return itemType;
            }

            set
            {
                itemType = value;
            }
        }

        public void Active(bool enable)
        {
            this.gameObject.SetActive(enable);
        }
        public string Description
        {
            get
            {
                var text = "[ItemShop] " + rectTransform.GetName();
                return text;
            } set { this.name = value; }
        }
        public List<ISubscriber> Subscribers
        {
            get
            {
                // If the list was lost it is recreated, so callers never receive null.
                return subscribers ?? (subscribers = new List<ISubscriber>());
            }
        }
        public void AddSubscriber(ISubscriber subscribers)
        {
            // A listener added twice would get every message twice, so duplicates are ignored.
            if (this.subscribers.Contains(subscribers)) return;
            this.subscribers.Add(subscribers);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            // Listeners are notified in the order they were added, each with the same parameters.
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        public void Initialize(object[] parameters)
        {
            // Expects an int slot index and an IShopEntity among the parameters.
            Init(parameters.Get<int>(0), parameters.Get<IShopEntity>(0));
        }
        public void Move(int index)
        {
            var v = Vector3.zero;
            // Cards are spaced by their width plus a 12-unit gap; with Width 100, index 2 sits at
            // x = 224.
            v.x = index * (Width + 12); //count horizontally
            rectTransform.anchoredPosition = v;
        }
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        void Init(int index, IShopEntity item)
        {
            Move(index);
            id = item.ID;
            title.text = item.Title.Translate();
            icon.sprite = ResourcesLoader.Load<Sprite>("Textures/ShopItems/" + item.Icon);
            
            ItemShopType = item.ItemShopType;
            // Subscribing here is what lets Buy, Select and clicks reach the UI service.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
        /// <summary>
        /// Hides the state markers and the buy button and clears the price, so a redraw starts
        /// blank. The new-item marker and the level text are not touched.
        /// </summary>
        public void ResetIcons()
        {
            iconLocked.SetActive(false);
            iconSelected.SetActive(false);
            iconBought.SetActive(false);
            iconNonMoney.SetActive(false);
            iconBuy.SetActive(false);
            iconBorder.SetActive(false);

            price.text = "";
            buttonBuy.gameObject.SetActive(false);
        }

        public void SetShopItemStateIcon(IShopEntity entity)
        {
            // Resetting first keeps markers from a previous state from staying visible alongside
            // the new one.
            ResetIcons();
            if (entity.IsNew) iconNewOpen.SetActive(true);

            // Locked shows the lock, the required level and the price. Priced shows only the
            // price. Selected shows the selected marker. Available shows the translated select
            // caption with the bought marker.
            switch (entity.State)
            {
                case ItemShopState.Locked:
                    iconLocked.SetActive(true);
                    level.text = entity.Level.ToString();
                    GetPrice(entity);
                    break;
                case ItemShopState.Priced:
                    GetPrice(entity);
                    break;
                case ItemShopState.Selected:
                    iconSelected.SetActive(true);
                    break;
                case ItemShopState.Available:
                    price.text = "iSelect".Translate();
                    iconBought.SetActive(true);
                    break;
            }
        }
        void GetPrice(IShopEntity entity)
        {
            // Credits are read fresh on every call, so a redraw after a purchase reflects the new
            // balance.
            int credits = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;

            if (!buttonBuy.gameObject.activeSelf) buttonBuy.gameObject.SetActive(true);

            // Buying is enabled only for a Priced item the player can afford. With 500 credits and
            // cost 300, a Priced item gets an active button and the buy marker. A Locked item with
            // the same numbers gets a disabled button and the no-money marker.
            if (credits >= entity.Cost && entity.State == ItemShopState.Priced)
            {
                buttonBuy.enabled = true;
                buttonBuy.interactable = true;
                price.text = string.Format("{0} {1}", entity.Cost.ToString(), "iui".Translate());

                if (!iconBuy.gameObject.activeSelf)
                {
                    iconBuy.SetActive(true);
                }
            }
            else
            {
                buttonBuy.enabled = false;
                buttonBuy.interactable = false;
                price.text = string.Format("{0} {1}", entity.Cost.ToString(), "iui".Translate());

                if (!iconNonMoney.gameObject.activeSelf)
                {
                    iconNonMoney.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Every click raises ItemShopClick. A second click within doubleClickTime first raises
        /// ItemDoubleClick and resets the click state instead of starting a new wait.
        /// </summary>
        public void OnClick()
        {
            if (clicked)
            {
                Event(Message.ItemDoubleClick, this);
                UnityEngine.Debug.Log("[ItmShop] DoubleClick! + " + Name);
            }

            // StartCoroutine runs DoubleClickFind up to its first yield at once, so clicked is
            // already true when this returns. An inactive card never starts the wait.
            if (gameObject.activeSelf && !clicked)
            {
                StartCoroutine(DoubleClickFind());
            }
            else
            {
                StopCoroutine(DoubleClickFind());
                clicked = false;
            }

            Event(Message.ItemShopClick, this);
        }

        /// <summary>
        /// Keeps clicked true for doubleClickTime seconds, the window in which a second click
        /// counts.
        /// </summary>
        IEnumerator DoubleClickFind()
        {
            clicked = true;
            yield return new WaitForSeconds(doubleClickTime);
            clicked = false;
        }

        /// <summary>
        /// Buy and Select only announce the request with this card; subscribers carry out the
        /// purchase or selection.
        /// </summary>
        public void Buy()
        {
            Event(Message.ItemShopBuy, this);
        }

        public void Select()
        {
            Event(Message.ItemShopSelect, this);
        }

        public void SetCurrentBorder(bool bordered)
        {
            iconBorder.SetActive(bordered);
        }
        public void ResetNewStatus()
        {
            iconNewOpen.SetActive(false);
        }
        /// <summary>
        /// Moves the card to the first position in its parent's child order.
        /// </summary>
        public void ToFirst()
        {
            gameObject.transform.SetAsFirstSibling();
        }
    }
}
