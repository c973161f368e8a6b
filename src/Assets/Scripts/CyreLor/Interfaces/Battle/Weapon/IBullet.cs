/*
 * Projectile that receives the shooter's id, team and settings.
 */
namespace CyreLor
{
    public interface IBullet
    {
        void SetSettings(int performerId, int team, Settings settings);
    }
}
