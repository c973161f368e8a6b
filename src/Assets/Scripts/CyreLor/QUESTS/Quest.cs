/*
 * Quest records and the diary of quest ids. A Quest exposes its name, description and icon from
 * its QuestView and reports UIItemType.ItemQuest; its data and sub-quest ids are only held. Diary
 * keeps three id lists, available, current and completed, and moves ids between them with Complete
 * and Switch.
 */
using System.Collections.Generic;
using UnityEngine;
using CyreLor.UI;
using Newtonsoft.Json;

namespace CyreLor.QUESTS
{
    [System.Serializable]
    public class Quest : IQuest
    {
        /// <summary>
        /// A quest with no id set reports -1.
        /// </summary>
        [SerializeField] private int id = -1;
        [SerializeField] private QuestView view;
        [SerializeField] private QuestData data;
        [SerializeField] private int[] subQuests;

        // =======================================================================================

        public bool IsActive { get; set; }

        public int ID => id;
        public string Name => view.Name;
        public string Description => view.Description;
        public string Icon => view.Icon;
        public UIItemType ItemType => UIItemType.ItemQuest;

        // =======================================================================================
    }

    public class Condition
    {
    }

    [System.Serializable]
    public class QuestView
    {
        [SerializeField] private string name = "";
        [SerializeField] private string description = "";
        [SerializeField] private string icon = "";

        // =======================================================================================

        public string Name => name;
        public string Description => description;
        public string Icon => icon;
    }

    public class QuestData
    {
        [SerializeField] private QuestType type;
        [SerializeField] private string[] targets;

        // =======================================================================================
    }

    [System.Serializable]
    public class Diary : IDiary
    {
        [SerializeField] private List<int> quests;
        [SerializeField] private List<int> current;
        [SerializeField] private List<int> completed;

        // =======================================================================================

        public List<int> Available
        {
            get
            {
                if (quests == null)
                    quests = new List<int>();

                return quests;
            }
        }
        public List<int> Current
        {
            get
            {
                if (current == null)
                    current = new List<int>();

                return current;
            }
        }
        public List<int> Completed
        {
            get
            {
                if (completed == null)
                    completed = new List<int>();

                return completed;
            }
        }

        /// <summary>
        /// The id is removed from both active lists and added to Completed without a duplicate
        /// check, so completing it twice lists it twice.
        /// </summary>
        public void Complete(int id)
        {
            Available.Remove(id);
            Current.Remove(id);
            Completed.Add(id);
        }
        /// <summary>
        /// Switch makes sure the id is available and then toggles it in Current. The first call on
        /// id 3 adds it to Current, and a second call removes it while it stays in Available.
        /// </summary>
        public void Switch(int id)
        {
            if (!Available.Contains(id))
                Available.Add(id);

            if (!Current.Contains(id))
                Current.Add(id);
            else Current.Remove(id);
        }
    }
}
