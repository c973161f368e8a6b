using System;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A value between min and max
    /// </summary>
    [Serializable]
    public class Clamper
    {
        public float min;
        public float current;
        [SerializeField] private float max;

        public float Max { get { return max; } set { max = value; } }

        /// <summary>
        /// The share of the way from min to max that current stands at
        /// </summary>
        public float Percent => max != min ? (current - min) / (max - min) : 0f;

        public bool Peaked => current >= max;

        public Clamper() { }

        public Clamper(float value) : this(0f, value, value) { }

        public Clamper(float min, float max) : this(min, max, max) { }

        public Clamper(float min, float current, float max)
        {
            this.min = min;
            this.current = current;
            this.max = max;
        }

        public void Set(float value)
        {
            current = Mathf.Clamp(value, min, max);
        }

        public void Plus(float delta)
        {
            Set(current + delta);
        }

        /// <summary>
        /// Back to max
        /// </summary>
        public void Refresh()
        {
            current = max;
        }

        /// <summary>
        /// Back to min
        /// </summary>
        public void Reset()
        {
            current = min;
        }

        /// <summary>
        /// The value at that share of the way from min to max
        /// </summary>
        public float GetPercent(float percent)
        {
            return Mathf.LerpUnclamped(min, max, percent);
        }

        public float RandomValue()
        {
            return UnityEngine.Random.Range(min, max);
        }

        public Clamper Clone()
        {
            return new Clamper(min, current, max);
        }

        public static explicit operator float(Clamper clamper)
        {
            return clamper.current;
        }

        public static bool operator >(Clamper clamper, float value)
        {
            return clamper.current > value;
        }

        public static bool operator <(Clamper clamper, float value)
        {
            return clamper.current < value;
        }

        /// <summary>
        /// The value of that setting as the player reads it: 15%
        /// </summary>
        public string ToString(SettingName setting)
        {
            return Mathf.Round(current * 100f) / 100f + setting.Suffix();
        }

        public override string ToString()
        {
            return current + " [" + min + ", " + max + "]";
        }
    }
}
