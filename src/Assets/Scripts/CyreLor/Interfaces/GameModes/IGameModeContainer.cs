/*
 * Gives parameters per game mode and holds the current parameters and game type.
 */
namespace CyreLor
{
    public interface IGameModeContainer : IStatic
    {
        IGameModeParameters GetGameModeParameters(GameMode mode);

        IGameModeParameters CurrentGameParameters { get; set; }
        GameType CurrentGameType { get; set; }
    }
}
