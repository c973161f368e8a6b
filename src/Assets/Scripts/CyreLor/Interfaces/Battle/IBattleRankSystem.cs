/*
 * Service exposing a single integer through GetData.
 */
namespace CyreLor
{
    public interface IBattleRankSystem : IStatic
    {
        int GetData();
    }
}
