/*
 * Provides a default analytics service that registers under StaticType.Analitycs, treats every
 * in-app item as valid, and only writes purchases, events and ad events to the Unity console.
 * Subclasses can override each virtual method to send the data elsewhere.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class AnalitycsBase : StaticBehaviour, IAnalitycs
    {
        public override StaticType StaticType
        {
            get
            {
                return StaticType.Analitycs;
            }
        }

        public virtual bool Validate(IInAppItem item)
        {
            return true;
        }

        public virtual void SendPurchase(IInAppItem item)
        {
            UnityEngine.Debug.LogFormat("[Analitycs] purchase {0} {1}", item.ID, item.TransactionID);
        }

        public virtual void SendEvent(string eventName, Dictionary<string, object> data)
        {
            // string.Join over the dictionary formats each KeyValuePair as "[key, value]" and
            // separates the pairs with commas.
            UnityEngine.Debug.LogFormat("[Analitycs] {0} {1}", eventName, string.Join(", ", data));
        }

        public virtual void SendADS(string eventName, Dictionary<string, object> data)
        {
            UnityEngine.Debug.LogFormat("[Analitycs] ads {0} {1}", eventName, string.Join(", ", data));
        }
    }
}
