/*
 * Groups four small int-backed enums for currencies, speed states, waypoint kinds and weapon
 * names.
 */
namespace CyreLor
{
    /// <summary>
    /// The ValutaName values are explicit, running from None at zero to Money at five.
    /// </summary>
    public enum ValutaName
    {
        None=0,
        Credits=1,
        Expa=2,
        Gold=3,
        Point=4,
        Money=5,
    }
    public enum SpeedState
    {
        Idle,
        Walk,
        Run,
        Sprint,
    }

    public enum WaypointType
    {
        None,
        Finish,
        Start,
    }

    public enum WeaponName
    {
        Pistol,
        Rifle,
        Shotgun,
    }

}
