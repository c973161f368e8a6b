/*
 * Extends IEntity with one read-write IsActive flag, which every implementer must expose.
 */
namespace CyreLor.QUESTS
{
    public interface IQuest : IEntity
    {
        bool IsActive { get; set; }
    }
}
