/*
 * Battle outcomes; Timeout, not a win or loss, is the zero default.
 */
namespace CyreLor
{
    public enum BattleResult
    {
        Timeout,
        Victory,
        Defeat,
        PlayerDead,
        Draw
    }
}
