/*
 * Names the mixer channels, where None is zero and the last one, Music, is seven.
 */
namespace CyreLor
{
    public enum SoundMixer
    {
        None,
        UI,
        Engine,
        Effect,
        Hit,
        Explosion,
        Shot,
        Music,
    }
}
