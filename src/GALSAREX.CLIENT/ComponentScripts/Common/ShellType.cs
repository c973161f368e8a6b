/*
 * Lists shell kinds, where None is zero and therefore the unset default, and PhysicsGrenade is
 * four.
 */
namespace CyreLor
{
    public enum ShellType
    {
        None,
        Missile,
        Grenade,
        Bullet,
        PhysicsGrenade,
    }
}
