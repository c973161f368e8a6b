/*
 * Base catalog entry: id, name, description, icon and UI item type.
 */
namespace CyreLor
{
    public interface IEntity  
    {
        int ID { get; }
        string Name { get; }
        string Description { get; }
        string Icon { get; }
        UIItemType ItemType { get; }
    }
}
