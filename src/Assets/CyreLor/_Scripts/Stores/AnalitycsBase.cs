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
        }

        public virtual void SendEvent(string eventName, Dictionary<string, object> data)
        {

        }

        public virtual void SendADS(string eventName, Dictionary<string, object> data)
        {

        }
    }
}
