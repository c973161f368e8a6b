/*
 * Object whose highlight can be turned on or off.
 */
namespace CyreLor
{
    public interface IHighlightableObject 
    {
        void SetHighlighted(bool value);
    }
}
