/*
 * Reports IsMine, the team and the owner id.
 */
namespace CyreLor
{
    public interface IHitPointsSystemHandler : ISubscriber
    {
        bool IsMine { get; }
        int Team { get; }
        int OwnerID { get; }
    }
}
