/*
 * Names of the numeric settings that a Settings list keys its Clamper values by, such as Damage
 * and Radius.
 */
namespace CyreLor
{
    public enum SettingName
    {
        Accelerate,
        Ammunition,
        AngularSpeed,
        Cage,
        Cooldown,
        Count,
        Damage,
        Discount,
        Duration,
        Earning,
        HP,
        Health,
        LifeTime,
        OfflineEarning,
        RPM,
        Radius,
        Scope,
        Sensitivity,
        Speed,
        Turn,
    }
}
