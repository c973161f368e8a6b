/*
 * Named reactor with a settable id, used by a player id.
 */
namespace CyreLor
{
    public interface IInteractiveReactor : ISubscriber
    {
        int ID { get; set; }
        string Name { get; }
        void Use(int playerId);
    }
}
