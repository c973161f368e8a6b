/*
 * Offers two spawn modes, and SamePosition, at zero, is the default for an unset field.
 */
namespace CyreLor
{
    public enum SpawnMode
    {
        SamePosition,
        SpawnPoint,
    }
}
