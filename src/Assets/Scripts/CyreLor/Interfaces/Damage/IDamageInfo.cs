/*
 * Damage record: source id, amount, hit region and team-damage flag.
 */
namespace CyreLor
{
    public interface IDamageInfo
    {
         int SourceId { get; set; }
         float Damage { get; set; }
         ColliderType ColliderType  { get; set; }
         bool TeamDamage { get; set; }
    }
}
