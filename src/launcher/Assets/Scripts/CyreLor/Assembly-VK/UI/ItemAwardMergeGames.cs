/*
 * Shows a quest award icon that switches between an active and an inactive sprite depending on the
 * quest state. Initialize stores the quest data and its grade reference, subscribes UpdateItem to
 * the quest's change event and draws once. OnDestroy removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemAwardMergeGames : UIBase, IUIItem
    {
        [SerializeField] private Image icon;
        [SerializeField] private Image backImage;
        [SerializeField] private AwardType awardType;

        private DataQuest dataQuest;
        private ReferenceQuestGrade refQuest;

        public int ID { get => id; set => id = value; }
        private int id = -1;

        public UIItemType ItemType => UIItemType.ItemAwardIcon;
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            dataQuest = parameters.Get<DataQuest>(0);
            refQuest = parameters.Get<ReferenceQuestGrade>(0);

            dataQuest.OnChangedItem += UpdateItem;
            UpdateItem();
            id = parameters.Get<int>(0);
        }

        private void UpdateItem()
        {
            if (icon != null)
            {
                // Completed quests use refQuest.Icon and every other state uses IconUnactive; a
                // sprite that fails to load leaves the current sprite in place.
                if (dataQuest.State == QuestState.Completed)
                {
                    Sprite loadIcon = Resources.Load<Sprite>(refQuest.Icon);
                    if (loadIcon != null)
                        icon.sprite = loadIcon; 
                }
                else
                {
                    Sprite loadIcon = Resources.Load<Sprite>(refQuest.IconUnactive);
                    if (loadIcon != null)
                        icon.sprite = loadIcon; 
                }
            }
        }

        private void OnDestroy()
        {
            // Requires Initialize to have run, since dataQuest is set only there.
            dataQuest.OnChangedItem -= UpdateItem;
        }

        public void Move(int index)
        {
        }
    }
}
