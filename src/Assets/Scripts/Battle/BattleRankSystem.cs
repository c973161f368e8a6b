/*
 * Tracks frags in the current battle and raises rank-up events against the thresholds in levels.
 * Each entry of levels is the number of frags a rank needs beyond the ranks before it. The
 * component subscribes to the SceneManager to reset on LevelLoaded, counts Frags statistic
 * updates, and reports FragUp and RankUp to its subscribers, with the UI added as one in Start. It
 * survives scene loads and is registered as the BattleRankSystem instance.
 */
using UnityEngine;


using System.Collections.Generic;

namespace CyreLor
{
    public class BattleRankSystem : MonoBehaviour, IBattleRankSystem
    {
        List<ISubscriber> subscribers;
        [SerializeField]
        int[] levels;

        [SerializeField]
        int currentLevel;

        [SerializeField]
        int currentFrags;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public string Description
        {
            get
            {
                return "[BattleRankSystem] " + name;
            }
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                
                case Message.StatisticUpdate:
                    {
                        if (parameters.Get<StatisticParameter>(0) != StatisticParameter.Frags)
                        {
                            break;
                        }
                        // Once currentLevel reaches levels.Length, every rank has been reached and
                        // further frags are not counted. This check also keeps Summ from indexing
                        // past the array.
                        if (levels.Length <= currentLevel)
                        {
                            break;
                        }
                        currentFrags++;
                        int summ = 0;
                        for (int i = 0; i < currentLevel; i++)
                        {
                            summ += levels[i];
                        }
                        // FragUp carries the frags earned inside the current rank: the running
                        // total minus the thresholds of all completed ranks.
                        Event(Message.FragUp, currentFrags - summ);
                        // Example with levels {3, 5}: the 3rd frag reaches Summ 3, so rank 1 is
                        // announced with 5 as the next threshold. The 8th frag reaches Summ 8, so
                        // rank 2 is announced with 0 because no threshold follows, and later frags
                        // stop at the check above.
                        if(Summ <= currentFrags)
                        {
                            currentLevel++;
                            Event(Message.RankUp, currentLevel, currentLevel < levels.Length ? levels[currentLevel] : 0);
                        }
                        break;
                    }
                case Message.LevelLoaded:
                    {
                        currentFrags = 0;
                        currentLevel = 0;
                        break;
                    }
                default:
                    break;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.BattleRankSystem;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        /// <summary>
        /// Cumulative frags needed to finish the current rank: the sum of levels[0] through
        /// levels[currentLevel].
        /// </summary>
        int Summ
        {
            get
            {
                int maxfrags = 0;
                for (int i = 0; i < currentLevel + 1; i++)
                {
                    maxfrags += levels[i];

                }
                return maxfrags;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }
        void OnDestroy()
        {
            DeleteInstance();
            CyreLor.ExtensionsBase.RemoveSubscriber(StaticType.SceneManager, this);
        }

        public int GetData()
        {
            return levels[currentLevel];
        }
        void Start()
        {
            // The UI instance is added as a subscriber here, which is how FragUp and RankUp reach
            // it.
            CyreLor.ExtensionsBase.AddSubscriber(CyreLor.StaticType.SceneManager, this);
            this.AddSubscriber(CyreLor.ExtensionsBase.Instance(StaticType.UI));
        }
    }
}
