using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    /// <summary>
    /// Works as a cooldown. The resource holds the time of the last use, and the requirement is met
    /// once Seconds have passed since then.
    /// </summary>
    [System.Serializable]
    public class RequirementTimeResource : Requirement
    {
        [SerializeField]
        private string timeResource = "";
        [SerializeField]
        private long seconds = 15;
        [SerializeField]
        private string label = "";
        public string TimeResource
        {
            get => timeResource;
            set => timeResource = value;
        }

        public long Seconds
        {
            get => seconds;
            set => seconds = value;
        }

        public override string RequirementType => "requirement.timeResource";

        private DataResource dataResource;

        /// <summary>
        /// Seconds remaining until the cooldown ends. For example, stored 1000, Seconds 15 and now
        /// 1010 give 5. The value goes negative once expired, and -1 is returned when the resource
        /// is missing.
        /// </summary>
        public double Left
        {
            get
            {
                if (DataResource != null)
                {
                    var left = DataResource.Value + Seconds - ExtensionMethods.CurrentTime();
                    return left;
                }

                return -1;
            }
        }

        public DataResource DataResource
        {
            get
            {
                if (dataResource == null)
                {
                    dataResource = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, timeResource);
                }
                return dataResource;
            }
        }
        public override string Text(IPayer payer)
        {
            // When the resource exists, the translated label is a format string with {0} for the
            // remaining time.
            return DataResource == null ? label.Translate() : string.Format(label.Translate(), Left.ToTime());
        }
        public override double Count(IPayer payer)
        {
            if (timeResource.IsNullOrEmpty()) return 0;
            // Number of cooldown periods since the stored time. For example, 45 seconds elapsed
            // with seconds 15 gives 3.
            return DataResource != null ? (ExtensionMethods.CurrentTime() - DataResource.Value) / seconds : 0;
        }
        public override bool Check(IPayer payer)
        {
            if (timeResource.IsNullOrEmpty()) return true;
            // The comparison is strict: at exactly Value plus seconds the requirement is not yet
            // met.
            return DataResource != null && DataResource.Value + seconds < ExtensionMethods.CurrentTime();
            
        }

        public override void Update(IPayer payer)
        {
            if (timeResource.IsNullOrEmpty()) return;
            // Stamping the current time restarts the cooldown.
            if (DataResource != null) DataResource.Set(ExtensionMethods.CurrentTime());
        }
        #region serialize
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["seconds"] = seconds;
            dictionary["timeResource"] = timeResource;
            dictionary["label"] = label;
            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            seconds = dictionary.Extract<long>("seconds");
            timeResource = dictionary.Extract<string>("timeResource");
            label = dictionary.Extract<string>("label");
        }
        #endregion
        #region constructors
        public RequirementTimeResource(Dictionary<string, object> dictionary):base(dictionary) {
        }
        #endregion
    }
}
