using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Exposes a Unity AudioSource and its audio channel type.
    /// </summary>
    public interface IItemAudioSource : ISender
    {
        AudioSourceType Type { get; }
        AudioSource Audio { get; }
    }
}
