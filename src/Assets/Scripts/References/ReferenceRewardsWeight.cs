/*
 * A list of weighted rewards from which GetOne picks one at random, in proportion to the weights.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceRewardsWeight : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceRewardWeight> items;
        public override List<IReference> Items { get => items.Convert<IReference>(); }
        /// <summary>
        /// Returns a new array of the entries, typed as IPrice.
        /// </summary>
        public IPrice[] Rewards
        {
            get
            {
                var rewards = items.ToArray();

                return rewards;
            }
        }

        public ReferenceRewardWeight GetOne()
        {
            long weightTotal = 0;

            foreach(var reward in items)
            {
                weightTotal += reward.Weight;
            }

            // The float overload of Random.Range includes both ends, so a draw of 0 picks the
            // first reward. With weights 1 and 3, the total is 4; a draw of 2.5 leaves 1.5 after
            // the first reward and -1.5 after the second, so the second is picked. An empty list
            // gives a total of 0, no loop iterations, and null.
            float rndNext = UnityEngine.Random.Range(0, weightTotal);

            Debug.LogFormat("Summ: {0}; Rnd: {1}", weightTotal, rndNext);

            foreach (var reward in items)
            {
                rndNext -= reward.Weight;

                if (rndNext <= 0)
                {
                    return reward;
                }
            }

            return null;
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRewardWeight(dictionary);
        }
    }
}
