/*
 * A profile value tied to one game-config reference through ReferenceId. It round-trips through
 * Serialize and Deserealize and has default bonus and payment hooks for subclasses to override.
 * The reference object is resolved lazily from ReferenceId on first read. Send raises
 * OnChangedItem, which a DataCollection hooks to announce its own change.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A value of the profile, made from a reference of the game config
    /// </summary>
    [Serializable]
    public abstract class Data
    {
        private IReference reference;

        public Action OnChangedItem;

        public string Id { get; set; }

        public string ReferenceId { get; set; }

        public IReference Reference
        {
            get
            {
                // Resolved on demand, so items built from JSON only need ReferenceId. A found
                // reference is cached. A failed search is not cached, so every read repeats the
                // search.
                if (reference == null && !ReferenceId.IsNullOrEmpty())
                    reference = FindReference(ReferenceId);

                return reference;
            }
            set
            {
                reference = value;
            }
        }

        public virtual double Score { get; set; }

        public virtual long PriceDependenceValue => 0;

        public Data(string id, IReference reference)
        {
            Id = id;
            this.reference = reference;
            // An item made without a reference gets an empty ReferenceId, which the getter then
            // never searches for.
            ReferenceId = reference != null ? reference.Id : "";
        }

        public Data(Dictionary<string, object> data)
        {
            Deserealize(data);
        }

        public void Send()
        {
            if (OnChangedItem != null)
                OnChangedItem();
        }

        public virtual float GetBonus(SettingName settingName)
        {
            return 0f;
        }

        public virtual bool Reward(IPrice price, IPayer payer)
        {
            return false;
        }

        public virtual bool CheckPay(IPrice price, IPayer payer)
        {
            return false;
        }

        public virtual bool Pay(IPrice price, IPayer payer)
        {
            // By default paying only checks whether it could pay; subclasses that spend must
            // override this.
            return CheckPay(price, payer);
        }

        #region JSON
        public virtual Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                ["id"] = Id,
                ["referenceId"] = ReferenceId,
                ["score"] = Score
            };
        }

        public virtual void Deserealize(Dictionary<string, object> data)
        {
            // Missing keys give defaults through Extract: null ids and a score of 0.
            Id = data.Extract<string>("id");
            ReferenceId = data.Extract<string>("referenceId");
            Score = data.Extract<double>("score");
        }
        #endregion

        private static IReference FindReference(string referenceId)
        {
            // Searches every ReferenceType in enum order and returns the first collection holding
            // that id, so an id shared by two types resolves to the earlier type.
            foreach (ReferenceType type in Enum.GetValues(typeof(ReferenceType)))
            {
                ReferenceCollection collection = type.GetRefs<ReferenceCollection>();
                IReference found = collection != null ? collection.GetRef<IReference>(referenceId) : null;
                if (found != null)
                    return found;
            }

            return null;
        }
    }
}
