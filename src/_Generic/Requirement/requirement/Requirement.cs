using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    /// <summary>
    /// The defaults treat a requirement as met: Check is true, Percent is 1, Count is 0 and Text is
    /// empty. Subclasses override only what they restrict.
    /// </summary>
    [System.Serializable]
    public abstract class Requirement : ReferenceIcon, IRequirement
    {
        public abstract string RequirementType { get; }
        public virtual string Description { get; }
        public virtual string Text(IPayer payer)
        {
            return "";
        }

        public virtual bool Check(IPayer payer)
        {
            return true;
        }

        public virtual void Update(IPayer payer)
        {
            
        }

        public virtual double Percent(IPayer payer)
        {
            return 1.0d;
        }

        public virtual double Count(IPayer payer)
        {
            return 0;
        }

        public Requirement(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
        #region serialize
        /// <summary>
        /// requirementType records the subclass's key, and type marks the entry as a Requirement
        /// widget.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["requirementType"] = RequirementType;
            dictionary["type"] = (long)WidgetType.Requirement;
            return dictionary;        
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }
        #endregion		
    }
}
