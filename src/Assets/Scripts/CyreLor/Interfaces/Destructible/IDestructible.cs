/*
 * Object that takes integer damage.
 */
namespace CyreLor
{
    public interface IDestructible
    {
        void ApplyDamage(int damage);
    }
}
