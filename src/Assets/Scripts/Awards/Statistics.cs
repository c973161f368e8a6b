/*
 * Collects float figures per StatisticParameter from StatisticUpdate messages. On a Result flagged
 * as a CalculatedResult, it turns them into StatisticItem entries, empties the dictionary and
 * raises Result again with those entries added. Messages reach it through a StaticType.UI
 * subscription held from Start to OnDestroy.
 */
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// This player's figures in the battle (StatisticUpdate), handed on with the battle's result
    /// </summary>
    public class Statistics : StaticBehaviour
    {
        /// <summary>
        /// Running figure per parameter, emptied after each handled Result so that figures don't
        /// carry over into the next one.
        /// </summary>
        private Dictionary<StatisticParameter, float> values = new Dictionary<StatisticParameter, float>();

        public override StaticType StaticType => StaticType.Statistics;

        public override void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.StatisticUpdate:
                    {
                        StatisticParameter parameter = parameters.Get<StatisticParameter>(0);
                        float value = parameters.Get<float>(0);
                        float current = 0;

                        // With the flag set, the value is added to the stored figure, and a
                        // missing figure counts as 0; without the flag it replaces the figure. For
                        // example, stored 3 and value 2 give 5 with the flag and 2 without it.
                        if (parameters.Get<bool>(0))
                        {
                            values.TryGetValue(parameter, out current);
                        }

                        values[parameter] = current + value;
                        break;
                    }
                case Message.Result:
                    {
                        // Any other Result is ignored here, and the collected figures stay in
                        // place.
                        if (!parameters.Get<bool>(0) || parameters.Get<ResultContext>(0) != ResultContext.CalculatedResult)
                        {
                            break;
                        }

                        List<StatisticItem> stats = new List<StatisticItem>();
                        foreach (KeyValuePair<StatisticParameter, float> item in values)
                        {
                            stats.Add(new StatisticItem(item.Key, item.Value));
                        }

                        values.Clear();

                        // The incoming parameters keep their order, and the StatisticItem list is
                        // added last.
                        List<object> result = new List<object>(parameters);
                        result.Add(stats);
                        Event(Message.Result, result.ToArray());
                        break;
                    }
            }
        }

        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);
        }
    }
}
