/*
 * Prefab-backed catalog entity tied to a customization slot.
 */
namespace CyreLor
{
    public interface IItemEntity : IPrefabEntity, IEntity
    {
        CustomizeType CustomizeType { get; }
    }
}
