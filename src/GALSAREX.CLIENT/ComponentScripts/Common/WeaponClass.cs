/*
 * Numbers the weapon classes implicitly, from None at zero to Ranged at eleven.
 */
namespace CyreLor
{
    public enum WeaponClass
    {
        None,
        AssaultRifle,
        MachineGun,
        Rifle,
        RocketLauncher,
        Shotgun,
        SniperRifle,
        Grenade,
        Turret,
        HandGun,
        Melee,
        Ranged,
    }
}
