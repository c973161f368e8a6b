/*
 * UI item with a single on or off switch.
 */
namespace CyreLor
{
    public interface IItemFrag : IUIItem
    {
        void On(bool value);
    }
}
