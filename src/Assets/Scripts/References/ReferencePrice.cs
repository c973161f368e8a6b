/*
 * Base for every price and reward: it stores which resource is involved and how much, and works
 * out the amount owed, optionally cut by a permanent-bonus discount. Payment runs as Check, then
 * analytics, then Do, and subclasses override Check, Do, GetAmount and Return to change what
 * paying means. The default Do hands the payment to the payer's Data entry for ResourceId. The
 * resource reference and the discount are looked up lazily and cached on first use, and Serialize
 * writes priceType so ReferencePrices.CreateItem can rebuild the right subclass.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace CyreLor {
    [System.Serializable]
    public abstract class ReferencePrice : ReferenceIcon, IPrice
    {
        [SerializeField]
        private ReferenceType resourceType = ReferenceType.Resources;

        [SerializeField]
        private string resourceId = "";

        [SerializeField]
        private string textLeft = "";

        [SerializeField]
        private string textRight = "";

        [SerializeField]
        private double amount = 0;

        [SerializeField]
        private Color color = new Color(1, 1, 1, 1);

        [SerializeField]
        private string category = "";

        [SerializeField]
        private string discountId = "";

        /// <summary>
        /// Filled on the first read of Discount and null until then.
        /// </summary>
        private DataPermanentBonus discount;

        /// <summary>
        /// Cached by ReferenceResource; a failed lookup leaves it null, so the next read tries the
        /// lookup again.
        /// </summary>
        private Reference referenceResource;

        /// <summary>
        /// Serialized as "priceType", which ReferencePrices.CreateItem matches to choose the
        /// subclass to build.
        /// </summary>
        public abstract string PriceType
        {
            get;
        }
        
        public virtual string IconBack { get; set; } = null;
        private DataPermanentBonus Discount
        {
            get
            {
                if (discount == null)
                {
                    discount = ExtensionsBase.GetData<DataPermanentBonus>(ReferenceType.PermatentBonuses, discountId);
                }

                return discount;
            }
        }
        public Color Color => color;
        public string Category { get => category; set => category = value; }
        public override ReferenceType Type => ReferenceType.Prices;
        /// <summary>
        /// The stored text is a translation key: the getter returns the translated text, while the
        /// setter stores the key as given.
        /// </summary>
        public virtual string TextRight { get => textRight.Translate(); set => textRight = value; }
        /// <summary>
        /// Uses the price's own icon when one is set, otherwise the icon of the referenced
        /// resource. If that resource can't be found, it falls back to the own icon, which is then
        /// null or empty.
        /// </summary>
        public override string Icon
        {
            get
            {
                if (!base.Icon.IsNullOrEmpty())
                {
                    return base.Icon;
                }

                if (ReferenceResource == null)
                {
                    return base.Icon;
                }

                return ReferenceResource.Icon;
            }
        }
        public string TextLeft { get => textLeft; set => textLeft = value; }
        public string DiscountId { get => discountId; set => discountId = value; }

        public virtual string GetAmountString(IPayer payer)
        {
            return GetAmount(payer).ToFormatNumber();
        }
        public Reference ReferenceResource
        {
            get
            {
                if(referenceResource == null)
                {
                    referenceResource = ExtensionsBase.GetRef<Reference>(ResourceType, ResourceId);
                }

                return referenceResource;
            }
        }
        public ReferenceType ResourceType { get => resourceType; set => resourceType = value; }
        public string ResourceId { get => resourceId; set => resourceId = value; }
        public double Amount { get => amount; set => amount = value; }

        public virtual void Return(IPayer payer)
        {

        }
        /// <summary>
        /// Returns false with no side effects when Check fails. Once Check passes it returns true,
        /// even if Do then only logs a missing resource. The callback is passed on to Do and
        /// nowhere else.
        /// </summary>
        public virtual bool Pay(IPayer payer, Action<bool> callback = null)
        {
            if (!Check(payer))
            {
                return false;
            }
            Analitycs(payer);
            Do(payer, callback);
            return true;
        }
        /// <summary>
        /// Sends one analytics event named after the currency. Only the three resource ids below
        /// map to an event name, so any other resource sends nothing. The value sent is the
        /// discounted amount from GetAmount.
        /// </summary>
        protected virtual void Analitycs(IPayer payer)
        {
            Dictionary<string, object> props = new Dictionary<string, object>();

            string event_name = "";

            props["category"] = category;
            props["item_id"] = this.Id;
            props["value"] = GetAmount(payer);

            switch (resourceId)
            {
                case "resources.gold":
                    event_name = "soft_currency";
                    break;
                case "resources.gems":
                    event_name = "hard_currency";
                    break;
                case "resources.premium":
                    event_name = "upgrade_point_currency";
                    break;
            }

            // An empty category is logged as an error, and the event is dropped rather than sent
            // without a category.
            if (!event_name.IsNullOrEmpty())
            {
                if (category.IsNullOrEmpty())
                {
                    Debug.LogError("ОЛЕГ!!! Fix category! " + Id);
                    return;
                }

                StaticType.Analitycs.Instance<IAnalitycs>().SendEvent(event_name, props);
            }
        }
        /// <summary>
        /// Looks up the payer's Data for ResourceId in the collection of ResourceType and lets that
        /// Data perform the deduction. A missing entry is only logged.
        /// </summary>
        public virtual void Do(IPayer payer, Action<bool> callback = null)
        {
            Data data = null;

            if (!payer.GetDatas<DataCollection>(ResourceType).Dictionary.TryGetValue(ResourceId, out data))
            {
                Debug.LogErrorFormat("Resource ID: {0} was not found!", ResourceId);
                return;
            }

            data.Pay(this, payer);
        }
        public virtual bool Check(IPayer payer)
        {
            return true;
        }
        /// <summary>
        /// Without a discount id, the stored amount is used as is. Otherwise the discount grade's
        /// fraction is taken off and the result is passed through Math.Round, which rounds .5 to
        /// the nearest even number. Amount 100 with discount 0.2 gives 80; amount 25 with discount
        /// 0.5 gives 12.5, which rounds to 12.
        /// </summary>
        public virtual double GetAmount(IPayer payer)
        {
            if (discountId.IsNullOrEmpty())
            {
                return amount;
            }

            return Math.Round(amount * (1 - Discount.CurrentGrade.Settings[SettingName.Discount].current));
        }
        /// <summary>
        /// The enum is written as a long. priceType is written here but not read back by
        /// Deserealize; it is used only to pick the subclass when an item is built.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();

            dictionary["resourceType"] = (long)resourceType;
            dictionary["resourceId"] = resourceId;
            dictionary["amount"] = amount;
            dictionary["priceType"] = PriceType;
            dictionary["category"] = Category;
            dictionary["discountId"] = discountId;

            return dictionary;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);

            resourceType = (ReferenceType)dictionary.Extract<long>("resourceType");
            resourceId = dictionary.Extract<string>("resourceId");
            amount = dictionary.Extract<double>("amount");
            Category = dictionary.Extract<string>("category");
            discountId = dictionary.Extract<string>("discountId");
        }
        public ReferencePrice() { }
        public ReferencePrice(Dictionary<string, object> dictionary) : base(dictionary) { }
    }
}
