/*
 * Per-mode settings: the mode, player count and respawn count.
 */
namespace CyreLor
{
    public interface IGameModeParameters  
    {
        GameMode Mode { get; }
        int Players { get; }
        int Respawns { get; }
    }
}
