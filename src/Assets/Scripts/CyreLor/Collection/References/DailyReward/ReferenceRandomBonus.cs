/*
 * Describes one randomly offered bonus: its display text and title keys, a weight, a show time, a
 * level requirement, and resource and ads prices. Activate applies the bonus effect. Serialize and
 * Deserealize only call the base class, so every field here keeps its inspector value or its
 * default and is never read from or written to the dictionary.
 */
namespace CyreLor
{
    using System.Collections.Generic;
    using UnityEngine;
    using System;

    [Serializable]
    public class ReferenceRandomBonus : Reference
    {
        [SerializeField] private RandomBonusType bonusType = RandomBonusType.GoldBox;

        /// <summary>
        /// The new modifier hides any inherited member named weight, so Weight reads this field.
        /// </summary>
        [SerializeField] private new long weight = 1L;
        [SerializeField] private long showTime = 15L;

        [SerializeField] private string info = "x4";
        [SerializeField] private string title = "label_golden_box";
        [SerializeField] private RequirementUserLevel requirement;
        [SerializeField] private ReferencePriceResource price;
        [SerializeField] private ReferencePriceAds adsPrice;

        [SerializeField] private Settings settings;
        public string Info => info;
        public string Title => title;
        public long Weight => weight;
        public long ShowTime => showTime;

        public IPrice Price { get { return price; } }
        public IPrice AdsPrice { get { return adsPrice; } }
        public RandomBonusType BonusType { get { return this.bonusType; } }

        public void Activate()
        {
            switch (this.BonusType)
            {
                case RandomBonusType.GoldBox:
                    // Only GoldBox has a case, so any other type does nothing. The loop queues one
                    // case for each unit of the Count setting's current value: a current of 3
                    // calls AddToQueue(1) three times, while zero or a negative value queues
                    // nothing.
                    for (int i = 0; i < settings[SettingName.Count].current; i++)
                    {
                        // The case generator is looked up again on every pass of the loop.
                        ExtensionsBase.Instance<ICaseGenerator>(StaticType.CaseGenerator).AddToQueue(1);
                    }
                    break;
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }
        public ReferenceRandomBonus(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}
