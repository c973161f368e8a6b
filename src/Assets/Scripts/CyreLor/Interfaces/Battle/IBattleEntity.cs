/*
 * Prefab-backed catalog entity that also carries battle Settings.
 */
namespace CyreLor
{
    public interface IBattleEntity : IPrefabEntity, IEntity
    {
        Settings Settings { get; }
    }
}
