/*
 * Battle-scene manager: holds the current unit controller and its transform, registers controllers
 * and player objects, prepares a game object for battle, maps a team to an effect id and a
 * material, gives a player's position, and sets action spheres.
 */
using UnityEngine;

namespace CyreLor
{
	public interface IGameManager : IStatic
	{
		IUnitController Current { get; }
		Transform CurrentTransform { get; }
		int GetPosition(IPlayer player);
		int GetEffect(int team);
		Material GetMaterial(int team);
		IUnitController PrepareToBattle(GameObject go, string dataUnitId, bool isMe, int team);
		void SetCurrent(IUnitController controller);
		void AddController(IUnitController unit);
		void AddPlayer(GameObject player);
		void RemovePlayer(GameObject player);
		void SetActionSphere(GameObject go, string dataUnitId, int team, float radius);
        IUnitController GetAngleTech(IUnitController unit);
	}
}
