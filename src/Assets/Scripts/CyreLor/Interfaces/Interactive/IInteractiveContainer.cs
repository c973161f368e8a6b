/*
 * Registry of interactive objects and reactors; UsedReactor reports that a player used the reactor
 * with the given id.
 */
namespace CyreLor
{
	public  interface IInteractiveContainer : IStatic
	{
		void UsedReactor(int id, int playerId);
		void AddReactor(IInteractiveReactor reactor);
		void RemoveReactor(IInteractiveReactor reactor);
		void AddInteractive(IInteractiveBehaviour interactive);
		void RemoveInteractive(IInteractiveBehaviour interactive);
	}
}
