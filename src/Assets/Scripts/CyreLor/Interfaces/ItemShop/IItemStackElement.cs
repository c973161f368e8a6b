/*
 * UI stack element with a single on or off switch.
 */
namespace CyreLor
{
    public interface IItemStackElement : IUIItem
    {
        void On(bool value);
    }
}
