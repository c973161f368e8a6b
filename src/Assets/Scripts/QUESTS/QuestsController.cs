/*
 * Keeps the quest definitions set in the inspector and a Diary that tracks quest ids by state, and
 * answers which quests are available, current or completed. Switch and Complete calls go straight
 * to the Diary. The getters map the Diary's id lists back to quest objects through a dictionary
 * built from the quest array on first use. The controller registers itself in StaticContainer on
 * Awake and clears that slot on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.QUESTS
{
    public class QuestsController : MonoBehaviour, IQuestsController
    {
        [SerializeField]
        private Quest[] quests;
        [SerializeField]
        private Diary diary;
        /// <summary>
        /// A new Diary is created only when none was serialized, so a diary set in the inspector is
        /// kept.
        /// </summary>
        private Diary Diary
        {
            get
            {
                if (this.diary == null)
                {
                    this.diary = new Diary();
                }
                return this.diary;
            }
        }
        private Dictionary<int, IQuest> questsDictionary;
        /// <summary>
        /// Built once on the first lookup; later changes to the quest array are not picked up.
        /// </summary>
        private Dictionary<int, IQuest> QuestsDictionary
        {
            get
            {
                if(this.questsDictionary == null)
                {
                    this.questsDictionary = this.Quests.ToDicrionary();
                }
                return this.questsDictionary;
            }
        }
        public IQuest[] Quests
        {
            get
            {
                // Returns the serialized array itself through array covariance, not a copy, so
                // writing into the result changes the controller's quests.
                IQuest[] quests = this.quests;
                return quests;
            }
        }

        #region ISender
        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null)
                {
                    this.subscribers = new List<ISubscriber>();
                }
                return this.subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null subscribers are logged and refused, and repeats are ignored.
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", this.Description);
                return;
            }
            if (this.Subscribers.Contains(subscriber))
            {
                return;
            }

            this.Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.Subscribers.Remove(subscriber);
        }
        public void Event(Message message, params object[] parameters)
        {
            // Count is read on each pass, so a subscriber added during dispatch also gets the
            // current message.
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion
        public string Description
        {
            get
            {
                return "[QuestsController] " + this.name;
            }

            set
            {
                this.name = value;
            }
        }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Destroy:
                    break;
                case Message.Timer:
                    break;
                default:
                    break;
            }   
        }
        public bool IsEmpty { get; }
        public StaticType StaticType
        {
            get
            {
                return StaticType.QuestsController;
            }
        }
        #region IStatic
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion
        #region Unity methods
        private void Awake()
        {
            this.SaveInstance();
        }
        private void OnDestroy()
        {
            this.DeleteInstance();
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }
        #endregion

        /// <summary>
        /// Every quest state change goes through the Diary; the controller keeps no state of its
        /// own besides the lookup dictionary.
        /// </summary>
        public void Swith(int id)
        {
            this.Diary.Switch(id);
        }
        public void Complete(int id)
        {
            this.Diary.Complete(id);
        }
        public List<IQuest> GetAvailable()
        {
            return GetListQuestsByIds( this.Diary.Available);
        }
        public List<IQuest> GetCurrent()
        {
            return GetListQuestsByIds(this.Diary.Current);
        }
        public List<IQuest> GetCompleted()
        {
            return GetListQuestsByIds(this.Diary.Completed);
        }
        
        private List<IQuest> GetListQuestsByIds(List<int> ids)
        {
            List<IQuest> quests = new List<IQuest>();

            // Keeps the order of ids, skips ids with no quest, and repeats an entry for each
            // repeated id: ids [3, 9, 3] with no quest 9 give [quest 3, quest 3]. An empty id list
            // gives an empty list.
            for (int i = 0; i < ids.Count; i++)
            {
                IQuest quest = null;
                if(this.QuestsDictionary.TryGetValue(ids[i], out quest))
                {
                    quests.Add(quest);
                }
            }

            return quests;
        }
    }
}
