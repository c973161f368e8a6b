/*
 * Holds one serializable award entry that pairs an experience amount and a credit amount with the
 * statistic that earns them. The constructor and the three read-write properties only store and
 * return these values, and the parameter type stays None until one is set.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class AwardParameter
    {
        [SerializeField] private string name = "";
        [SerializeField] private int experience;
        [SerializeField] private int credits;
        [SerializeField] private StatisticParameter parameterType = StatisticParameter.None;

        public AwardParameter(int experience, int credits, StatisticParameter parameterType)
        {
            this.experience = experience;
            this.credits = credits;
            this.parameterType = parameterType;
        }

        public StatisticParameter ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; }
        }

        public int Experience
        {
            get { return experience; }
            set { experience = value; }
        }

        public int Credits
        {
            get { return credits; }
            set { credits = value; }
        }
    }
}
