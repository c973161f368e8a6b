/*
 * Drives the Android device vibrator through JNI. The vibrator service is fetched once, from the
 * current Unity activity, when the field is set; on any other platform it stays null and both
 * methods do nothing.
 */
using UnityEngine;


namespace CyreLor
{
    public class VibrationSystem : StaticBehaviour, IVibrationSystem
    {
        private readonly AndroidJavaObject                                  vibrator            = Application.platform != RuntimePlatform.Android ? null : new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getSystemService", new object[] { "vibrator" });

        public override StaticType StaticType => CyreLor.StaticType.VibrationSystem;

        public void Vibrate(long milliseconds)
        {
            if (vibrator != null)
            {
                vibrator.Call("vibrate", new object[] { milliseconds });
            }
        }

        /// <summary>
        /// Following the Android vibrator API, pattern alternates wait and vibrate times in
        /// milliseconds, and repeat is the index to loop from or -1 for a single run.
        /// </summary>
        public void Vibrate(long[] pattern, int repeat)
        {
            if (vibrator != null)
            {
                vibrator.Call("vibrate", new object[] { pattern, repeat });
            }
        }
    }
}
