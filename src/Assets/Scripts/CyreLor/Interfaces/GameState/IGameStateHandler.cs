/*
 * Holds login state and the current and previous page.
 */
namespace CyreLor
{
    public interface IGameStateHandler : IStatic
    {
        bool IsLogin { get; set; }
        Page CurrentPage { get; set; }
        Page LastPage { get; set; }
    }
}
