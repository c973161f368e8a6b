/*
 * A price paid from one of the payer's resources. Check asks the payer's Data entry for ResourceId
 * whether it can cover the price, and Do, inherited from ReferencePrice, then deducts it. For unit
 * resources it shows the unit's back icon and an "owned/needed" amount. Clone copies the price
 * through a Serialize round trip.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
    [System.Serializable]
    public class ReferencePriceResource : ReferencePrice
    {
        /// <summary>
        /// Only unit resources supply a back icon of their own. The cast expects every resolved
        /// Units reference to be a ReferenceUnit.
        /// </summary>
        public override string IconBack
        {
            get
            {
                switch (ResourceType)
                {
                    case ReferenceType.Units:
                        if (ReferenceResource != null)
                        {
                            return ((ReferenceUnit)ReferenceResource).IconBack;
                        }
                        return base.IconBack;
                    default:
                        return base.IconBack;
                }
            }
        }

        public override string PriceType => "price.resource";
        /// <summary>
        /// A missing resource entry is logged and makes the price unpayable.
        /// </summary>
        public override bool Check(IPayer payer)
        {
            Data data = null;

            if (!payer.GetDatas<DataCollection>(ResourceType).Dictionary.TryGetValue(ResourceId, out data))
            {
                Debug.LogErrorFormat("Resource ID: {0} was not found!", ResourceId);
                return false;
            }
            
            return data.CheckPay(this, payer);
        }
        public ReferencePriceResource(Dictionary<string, object> dictionary) : base(dictionary) { }
        /// <summary>
        /// For units, shows owned over needed, so 2 owned and 3 needed gives "2/3". Other resource
        /// types use the formatted number.
        /// </summary>
        public override string GetAmountString(IPayer payer)
        {
            switch (ResourceType)
            {
                case ReferenceType.Units:
                    if(ReferenceResource != null)
                    {
                        return ((DataUnit)ReferenceResource.Data).Amount + "/" + GetAmount(payer);
                    }
                    return GetAmount(payer).ToString();
                default:
                    return base.GetAmountString(payer);
            }
        }
        public ReferencePriceResource Clone()
        { 
            return new ReferencePriceResource(Serialize());
        }
        public ReferencePriceResource() { }
    }
}
