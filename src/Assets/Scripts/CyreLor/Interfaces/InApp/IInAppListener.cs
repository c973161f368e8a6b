/*
 * In-app store: init flag, buying by id and product lookup by id.
 */
namespace CyreLor
{
    public interface IInAppListener : IStatic
    {
        bool IsInited { get; }
        void BuyPurchase(string id);
        IInAppItem GetProductById(string id);
    }
}
