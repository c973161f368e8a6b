/*
 * Animator bridge that is handed a sender and a network player.
 */
namespace CyreLor
{
    public interface IAnimatorHandler : ISender, ISubscriber
    {
        void SetSender(ISender sender);
        void SetPlayer(INetPlayer player);
    }
}
