/*
 * Equipment slot icon that shows the current grade of a permanent bonus, or an empty sprite with a
 * disabled button when no bonus is given. It is also a message sender with its own subscriber
 * list: Start registers the UI instance, and a click plays a scale tween and then sends SetPage to
 * open the Shop page with argument 1. UpdateItem runs in Initialize and on each bonus change, and
 * OnDestroy removes both the change handler and the UI subscriber.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemEquipmentMergeGames : UIBase, IUIItem, ISender
    {
        [SerializeField] private Image icon;
        [SerializeField] private Button button;
        [SerializeField] private Sprite emptySprite;
        private DataPermanentBonus bonusData;
        private ReferenceBonusGrade curGrade;
        public int ID { get => id; set => id = value; }
        private int id = -1;
        public UIItemType ItemType => UIItemType.ItemEquipmentIcon;

        /// <summary>
        /// Combines the item type and ID; AddSubscriber uses it to label its error message.
        /// </summary>
        public string Description { get => ItemType.ToString() + ID.ToString(); set { } }
        public List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers => subscribers;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        private void Start()
        {
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
        public void Initialize(object[] parameters)
        {
            bonusData = parameters.Get<DataPermanentBonus>(0);
            id = parameters.Get<int>(0);
            if (bonusData != null)
                bonusData.OnChangedItem += UpdateItem;
            UpdateItem();

            button.onClick.AddListener(TweenOnClickButton);
        }

        private void TweenOnClickButton()
        {
            button.transform.TweenScale(OnButtonClick);
        }

        private void OnButtonClick()
        {
            Event(Message.SetPage, Page.Shop, 1);
        }

        public void UpdateItem()
        {
            button.interactable = bonusData != null;
            if (bonusData != null)
            {
                curGrade = bonusData.CurrentGrade;
                if (icon != null)
                {
                    Sprite loadIcon = ResourcesLoader.Load<Sprite>(curGrade.Icon);
                    if (loadIcon != null)
                        icon.sprite = loadIcon;
                }
            }
            else
                icon.sprite = emptySprite;
        }

        public void OnDestroy()
        {
            if (bonusData != null)
                bonusData.OnChangedItem -= UpdateItem;
            RemoveSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }

        public void Move(int index)
        {
        }

        /// <summary>
        /// Creates the list on first use and ignores null and duplicate subscribers, so each
        /// subscriber receives an event once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }

            if (Subscribers == null)
                subscribers = new List<ISubscriber>();

            if (Subscribers.Contains(subscriber))
                return;

            Subscribers.Add(subscriber);
        }

        /// <summary>
        /// Expects the list to exist, which means AddSubscriber has run at least once; before that,
        /// Subscribers is null.
        /// </summary>
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Calls Reaction on the subscribers in list order, passing each the same message and
        /// parameters.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }
    }
}
