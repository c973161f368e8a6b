/*
 * Turns the cursor on or off through one switch.
 */
namespace CyreLor
{
    public interface ICursorController : IStatic
    {
        void EnableCursor(bool enable);
    }
}
