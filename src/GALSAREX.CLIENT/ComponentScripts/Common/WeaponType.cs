/*
 * Lists five weapon kinds, where Melee is zero and the unset default, and Spawner is four.
 */
namespace CyreLor
{
    public enum WeaponType
    {
        Melee,
        Ray,
        Shell,
        Grenader,
        Spawner,
    }
}
