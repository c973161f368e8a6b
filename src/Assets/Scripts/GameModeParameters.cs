using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The rules of a game mode: players in a room, respawns
    /// </summary>
    [CreateAssetMenu(menuName = "Entity/Game Mode")]
    public class GameModeParameters : ScriptableObject, IGameModeParameters
    {
        [SerializeField] private GameMode mode = GameMode.Solo;
        [SerializeField] private int players = 2;
        [SerializeField] private int respawns = -1;

        public GameMode Mode => mode;
        public int Players => players;
        public int Respawns => respawns;
    }
}
