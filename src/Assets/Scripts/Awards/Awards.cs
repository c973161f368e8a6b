/*
 * Turns end-of-battle statistics into credits and experience and passes the result on. It
 * registers itself as the Awards instance in Awake and subscribes to the Statistics sender in
 * Start. On a Message.Result for a win, it works out the rewards, credits the profile and appends
 * the totals, then re-broadcasts Result to its own subscribers. The statistic-to-award table is
 * built lazily from the inspector array on the first win.
 */
using UnityEngine;


using ExtensionsBase = CyreLor.ExtensionsBase;

using System.Collections.Generic;
using System.Linq;

namespace CyreLor
{
    public class Awards : MonoBehaviour, IAwards
    {
        List<ISubscriber> subscribers = new List<ISubscriber>();
        [SerializeField]
        public AwardParameter[] awards;

        Dictionary<StatisticParameter, AwardParameter> awardsDictionary;
        public string Description
        {
            get
            {
                return "[Awards] " + name;
            }
            set
            {
                name = value;
            }
        }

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
            if (subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        /// <summary>
        /// Losses are forwarded unchanged, while wins get the reward items appended first. The
        /// re-broadcast carries isWin, the BattleResult, the statistics list and the ResultContext,
        /// in that order.
        /// </summary>
        public void Reaction(Message type, params object[] parameters)
        {
            if (type == Message.Result)
            {
                List<StatisticItem> stats = parameters.Get<List<StatisticItem>>(0);
                bool isWin = parameters.Get<bool>(0);
                if (isWin)
                {
                    stats = CalculateResultParams(stats, parameters);
                }
                    Event(Message.Result, 
                        isWin, 
                        parameters.Get<BattleResult>(0),
                        stats,
                        parameters.Get<ResultContext>(0)
                    );
                
            }

        }

        private List<StatisticItem> CalculateResultParams(List<StatisticItem> stat, params object[] parameters)
        {
            // Built once and then cached. Entries whose ParameterType is None are dropped, and two
            // entries with the same ParameterType make Dictionary.Add throw.
            if (awardsDictionary == null)
            {
                awardsDictionary = new Dictionary<StatisticParameter, AwardParameter>();
                for (int i = 0; i < awards.Length; i++)
                {
                    if (awards[i].ParameterType != StatisticParameter.None)
                    {
                        awardsDictionary.Add(awards[i].ParameterType, awards[i]);
                    }
                }
            }
            int summCredits = 0;
            int summExperience = 0;
            for (int i = 0; i < stat.Count; i++)
            {
                AwardParameter p = null;
                // Statistics with no award entry add nothing. Example: a value of 4 with Credits
                // 10 and Experience 5 adds 40 credits and 20 experience.
                if (awardsDictionary.TryGetValue(stat[i].Parameter, out p))
                {
                    summCredits += ((int)stat[i].Value * p.Credits);
                    summExperience += ((int)stat[i].Value * p.Experience);
                }
            }
            // The profile is credited inside this method, so each winning Result message adds the
            // rewards to the profile once.
            ExtensionsBase.Instance<IProfile>(CyreLor.StaticType.Profile).AddExpa(summExperience);
            ExtensionsBase.Instance<IProfile>(CyreLor.StaticType.Profile).Credits += summCredits;
            // The totals are appended to the same list object that came in the message, so the
            // sender's list also gains the Experience and Credits items.
            stat.Add(new StatisticItem(StatisticParameter.Experience, summExperience));
            stat.Add(new StatisticItem(StatisticParameter.Credits, summCredits));
            return stat ;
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
                return StaticType.Awards;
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
        void Awake()
        {
            SaveInstance();
        }
        void Start ()
        {
            StaticContainer.Get(StaticType.Statistics).AddSubscriber(this);
        }

        /// <summary>
        /// Unsubscribes from Statistics and clears the Awards slot, so results are no longer routed
        /// to a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            StaticContainer.Get(StaticType.Statistics).RemoveSubscriber(this);
            DeleteInstance();
        }
    }
}
