/*
 * A quest that counts growth of a resource, "resources.ads" by default. It subscribes to the
 * resource's change event and adds each change since the last value seen to the quest amount.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferenceQuestAds : ReferenceQuest
    {
        private DataResource dataResource;

        [SerializeField]
        private string resourceId = "resources.ads";
        public ReferenceQuestAds(Dictionary<string, object> dictionary) : base(dictionary) { }

        public override string Name
        {
            get
            {
                if (CurrentGrade == null)
                {
                    return base.Name;
                }

                return string.Format(base.Name.Translate(), CurrentGrade.Amount);
            }
            set
            {
                base.Name = value;
            }
        }

        public override string QuestType => "quest.ads";

        /// <summary>
        /// Check runs before base.Init, so LastAmount already holds the current value when Init may
        /// reset the amount to 0. Later changes are then counted from that point.
        /// </summary>
        public override void Init(IPayer payer)
        {
            dataResource = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, resourceId);
            dataResource.OnChangedItem += Check;

            Check();

            base.Init(payer);
        }
        public override void Check()
        {
            // Adds the change since the last value seen; for example, a last value of 3 and a
            // current value of 5 adds 2.
            Data.IncrementAmount(dataResource.Value - Data.LastAmount);
            Data.SetLastAmount(dataResource.Value);

            base.Check();
        }
    }
}
