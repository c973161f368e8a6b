/*
 * Holds one statistic's type and value, with a display suffix chosen by the type.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class StatisticItem
    {
        [SerializeField] private string name = "Item 0";

        [SerializeField] private StatisticParameter parameter = StatisticParameter.None;
        /// <summary>
        /// Accuracy gets "%", Credits gets "$", and every other parameter gets an empty string.
        /// </summary>
        public string Postfix
        {
            get
            {
                string postfix = "";
                switch (parameter)
                {
                    case StatisticParameter.Accuracy:
                        postfix = "%";
                        break;
                    case StatisticParameter.Credits:
                        postfix = "$";
                        break;
                }

                return postfix;
            }
        }
        public StatisticParameter Parameter => parameter;

        [SerializeField] private float value;
        /// <summary>
        /// Accuracy is stored as a fraction and read as a percentage, so 0.75 reads as 75. The
        /// setter stores whatever it is given, so it expects the fraction, not the percentage.
        /// </summary>
        public float Value { get { return (parameter != StatisticParameter.Accuracy) ? value : value * 100; } set { this.value = value; } }


        public StatisticItem()
        {
            
        }

        public StatisticItem(StatisticParameter parameter, float value)
        {
            name = parameter.ToString();
            this.parameter = parameter;
            this.value = value;
        }
    }
}
