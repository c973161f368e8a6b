/*
 * Shows the player's quests split into daily quests and achievements, with one item view per quest
 * and a daily container that stays visible until every daily quest is collected. AfterShow looks
 * up the quest data, the quest references and the resource data. It then subscribes UpdateBonuses
 * to the quest collection's change event, runs UpdateBonuses once and scrolls to the top.
 * UpdateBonuses calls CheckAndCreate, which builds the item views from the sorted quest
 * references, and then recounts the collected daily quests. AfterHide and OnDestroy remove the
 * subscription, so change events only reach the window while it is shown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowQuestsMergeGame : UI.Window
    {
        [SerializeField]
        private ScrollRect scroller;

        [SerializeField]
        private RectTransform ctrDailyQuestsPlacer;

        [SerializeField]
        private RectTransform ctrAchievmentsPlacer;

        [SerializeField]
        private GameObject objDailyContainer;
        
        /// <summary>
        /// Each of these is looked up in AfterShow only while it is still null, then kept for later
        /// showings.
        /// </summary>
        private ReferenceQuests referenceQuests;
        private DataQuests dataQuests;
        private DataResources dataResources;

        /// <summary>
        /// Keyed by quest data; UpdateBonuses counts the states of the daily keys.
        /// </summary>
        private Dictionary<DataQuest, UI.ItemQuestMergeGames> daylyItems;
        private Dictionary<DataQuest, UI.ItemQuestMergeGames> achieveItems;

        #region Service
        protected override void AfterShow(params System.Object[] parameters)
        {
            base.AfterShow(parameters);

            if (dataQuests == null)
            {
                dataQuests = ExtensionsBase.GetDatas<DataQuests>(ReferenceType.Quests);
            }
            if (dataQuests != null)
            {
                // This is paired with the removals in AfterHide and OnDestroy; without them the
                // handler would stay attached to the data after the window hides.
                dataQuests.OnChangedCollection += UpdateBonuses;
            }

            if(referenceQuests == null)
            {
                referenceQuests = ExtensionsBase.GetRefs<ReferenceQuests>(ReferenceType.Quests);
            }

            if(dataResources == null)
            {
                dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            }

            // This needs dataResources to be resolved and passes the resource reference's
            // FilterShops to the player panel.
            CyreLor.UI.PanelPlayer.Instance.Set(dataResources.Reference.FilterShops);
           
            UpdateBonuses();
            // In a ScrollRect, a normalized vertical position of 1 is the top, so each showing
            // starts at the first entries.
            scroller.verticalNormalizedPosition = 1.0f;
        }

        protected override void AfterHide(params System.Object[] parameters)
        {
            base.AfterHide(parameters);

            if (dataQuests != null)
            {
                dataQuests.OnChangedCollection -= UpdateBonuses;
            }
        }

        /// <summary>
        /// Returns early until quest references are available. Views are built only while either
        /// dictionary is still null, so once both exist, later calls leave the existing views as
        /// they are.
        /// </summary>
        private void CheckAndCreate()
        {
            if (referenceQuests == null)
                return;

            if(achieveItems == null || daylyItems == null)
            {
                if(achieveItems == null)
                {
                    achieveItems = new Dictionary<DataQuest, UI.ItemQuestMergeGames>();
                }
                else
                {
                    foreach (var item in achieveItems.Keys)
                    {
                        achieveItems[item].DestroySelf();
                    }
                }

                if (daylyItems == null)
                {
                    daylyItems = new Dictionary<DataQuest, UI.ItemQuestMergeGames>();
                }
                else
                {
                    foreach (var item in daylyItems.Keys)
                    {
                        daylyItems[item].DestroySelf();
                    }
                }

                // ItemsSorted decides the order in which views are created under each placer.
                // Quests with no data are logged and skipped, and sections other than the two
                // handled here get no view.
                foreach (var item in referenceQuests.ItemsSorted)
                {
                    var reference = (ReferenceQuest)item;
                    var data = (DataQuest)item.Data;

                    if (data == null)
                    {
                        UnityEngine.Debug.LogErrorFormat("{0} data is null! ", item.Id);
                        continue;
                    }

                    if (reference.Section == QuestSection.DailyQuests)
                    {
                        daylyItems[data] = UIItemType.ItemQuestView.Create<UI.ItemQuestMergeGames>(ctrDailyQuestsPlacer, data);
                    }
                    else if(reference.Section == QuestSection.Achievements)
                    {
                        achieveItems[data] = UIItemType.ItemQuestView.Create<UI.ItemQuestMergeGames>(ctrAchievmentsPlacer, data);
                    }
                }
            }
        }

        /// <summary>
        /// Runs from AfterShow and from the collection-change event, and does nothing until the
        /// quest data has been found.
        /// </summary>
        public void UpdateBonuses()
        {
            if (dataQuests == null)
                return;

            CheckAndCreate();

            if(daylyItems != null)
            {
                int countCollected = 0;
                foreach (var quest in daylyItems.Keys)
                {
                    if (quest.State == QuestState.Collected)
                        countCollected++;
                }

                // Example: 3 daily quests with 2 collected gives 2 < 3, so the container stays
                // visible. With all 3 collected, or with no daily quests at all (0 < 0), it is
                // hidden.
                objDailyContainer.SetActive(countCollected < daylyItems.Count);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataQuests != null)
            {
                dataQuests.OnChangedCollection -= UpdateBonuses;
            }
        }
        #endregion
    }
}
