/*
 * Extends IUIItem with a single parameterless UpdateInfo method, which implementers must provide.
 */
namespace CyreLor.UI
{
    public interface IItemCustomizationSlot : IUIItem
    {
        void UpdateInfo();
    }
}
