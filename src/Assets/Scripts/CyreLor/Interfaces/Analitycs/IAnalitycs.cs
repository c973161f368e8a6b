/*
 * Analytics sink: validates and reports in-app purchases and sends named events, including ad
 * events, with key-value payloads.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface IAnalitycs : IStatic
    {
        bool Validate(IInAppItem item);
        void SendPurchase(IInAppItem item);
        void SendEvent(string eventName, Dictionary<string, object> data);
        void SendADS(string eventName, Dictionary<string, object> data);
    }
}
