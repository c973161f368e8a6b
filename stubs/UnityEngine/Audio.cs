// Stand-in for the Unity engine's audio: clips and sources that record what plays; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
	}
}
