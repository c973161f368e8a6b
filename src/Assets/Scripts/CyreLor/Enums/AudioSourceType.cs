/*
 * Audio channel types; None is -1, so Interface is 0 and Sound3D is 3.
 */
namespace CyreLor
{
    public enum AudioSourceType
    {
        None = -1,
        Interface,
        Music,
        Speech,
        Sound3D,
    }
}
