/*
 * Wraps the StaticContainer lookup so that calls to an absent or destroyed singleton return
 * default or do nothing. It reaches profile data through the ProfileCommon singleton and
 * references through the ReferencesContainer. It also keeps a clock that carries across runs
 * through PlayerPrefs, shortcuts for tweens on the Tweener component, and language-code conversion
 * through CultureInfo. Finally, it provides typed reading of JSON dictionaries with Extract, which
 * Data and DataCollection rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Access to the singletons (by StaticType) and to the profile's data and the game's references (by ReferenceType)
    /// </summary>
    public static class ExtensionsBase
    {
        #region Statics
        public static IStatic Instance(this StaticType type)
        {
            return StaticContainer.Get(type);
        }

        public static T Instance<T>(this StaticType type)
        {
            // Gives default (null for interfaces) when the singleton is missing or does not
            // implement T.
            return Instance(type) is T instance ? instance : default(T);
        }

        public static bool Exists(this StaticType type)
        {
            IStatic instance = StaticContainer.Get(type);
            // A destroyed Unity object compares equal to null through Unity's overloaded operator,
            // so a destroyed singleton counts as absent even while the container still holds it.
            return instance is UnityEngine.Object unityObject ? unityObject != null : instance != null;
        }

        public static void AddSubscriber(this StaticType type, ISubscriber subscriber)
        {
            // This and the calls below do nothing when the singleton is absent, so callers need
            // not check Exists first.
            if (Exists(type))
                Instance(type).AddSubscriber(subscriber);
        }

        public static void RemoveSubscriber(this StaticType type, ISubscriber subscriber)
        {
            if (Exists(type))
                Instance(type).RemoveSubscriber(subscriber);
        }

        public static void Reaction(this StaticType type, Message message, params object[] parameters)
        {
            if (Exists(type))
                Instance(type).Reaction(message, parameters);
        }

        public static void Event(this StaticType type, Message message, params object[] parameters)
        {
            if (Exists(type))
                Instance(type).Event(message, parameters);
        }

        public static IStatic Instance(this ISender sender, StaticType type)
        {
            // The sender is not used; these overloads let ISender code call singletons with the
            // same syntax.
            return Instance(type);
        }

        public static T Instance<T>(this ISender sender, StaticType type)
        {
            return Instance<T>(type);
        }

        public static void AddSubscriber(this ISender sender, StaticType type, ISubscriber subscriber)
        {
            AddSubscriber(type, subscriber);
        }

        public static void RemoveSubscriber(this ISender sender, StaticType type, ISubscriber subscriber)
        {
            RemoveSubscriber(type, subscriber);
        }
        #endregion

        #region Data and references
        public static T GetDatas<T>(this ReferenceType type) where T : DataCollection
        {
            // Profile collections come from the ProfileCommon singleton acting as IPayer; without
            // it the result is null.
            IPayer payer = StaticType.ProfileCommon.Instance<IPayer>();
            return payer != null ? payer.GetDatas<T>(type) : null;
        }

        public static T GetData<T>(this ReferenceType type, string id) where T : Data
        {
            // Matches by ReferenceId first and by Id second, as DataCollection.GetItem does.
            DataCollection collection = GetDatas<DataCollection>(type);
            return collection != null ? collection.GetItem<T>(id) : null;
        }

        /// <summary>
        /// The game's references of that type; an empty collection where the game has none
        /// </summary>
        public static T GetRefs<T>(this ReferenceType type) where T : ReferenceCollection
        {
            // Returns null only when the container has none and T is abstract.
            IReferencesContainer container = StaticType.ReferencesContainer.Instance<IReferencesContainer>();
            T collection = container != null ? container.GetRefs<T>(type) : null;
            // For a concrete T, a new empty collection stands in for a missing one. It is not
            // stored, so each call makes a fresh one.
            if (collection == null && !typeof(T).IsAbstract)
                collection = (T)Activator.CreateInstance(typeof(T));

            return collection;
        }

        public static T GetRef<T>(this ReferenceType type, string id) where T : class, IReference
        {
            ReferenceCollection collection = GetRefs<ReferenceCollection>(type);
            return collection != null ? collection.GetRef<T>(id) : null;
        }
        #endregion

        /// <summary>
        /// PlayerPrefs key holding the last written time as a round-trip string.
        /// </summary>
        private const string ClockKey = "CurrentTime";
        /// <summary>
        /// A negative value marks the clock as not yet set up in this run.
        /// </summary>
        private static double startupTime = -1;
        private static double savedTime;
        private static float lastRealtime;

        /// <summary>
        /// Seconds since the Unix epoch: the wall clock at startup plus the real time since startup, so it runs on with the
        /// frames; a game that starts again goes on from where the last run stopped (kept in PlayerPrefs) if that is later
        /// </summary>
        public static double CurrentTime()
        {
            float realtime = Time.realtimeSinceStartup;
            // Set up again on the first call, or when the real-time counter has gone backwards.
            if (startupTime < 0 || realtime < lastRealtime)
            {
                // A missing or unreadable value leaves savedTime at 0, so only the wall clock
                // counts.
                double.TryParse(PlayerPrefs.GetString(ClockKey, "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out savedTime);
                double wallClock = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                // Takes the latest of the wall clock, the saved time and the last time reported in
                // this run, then subtracts realtime so that adding it back gives that time. First
                // call with wall clock 1000, saved 1200, realtime 5: startupTime = 1200 - 5 = 1195
                // and now = 1200.
                startupTime = Math.Max(Math.Max(wallClock, savedTime), startupTime + lastRealtime) - realtime;
            }

            lastRealtime = realtime;
            double now = startupTime + realtime;
            // Writes at most once per second of clock time: with savedTime 1200, now 1200.4 is not
            // written and 1201 is. PlayerPrefs.Save is not called here.
            if (now >= savedTime + 1)
            {
                savedTime = now;
                PlayerPrefs.SetString(ClockKey, now.ToString("R", CultureInfo.InvariantCulture));
            }

            return now;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static double Round(this double value)
        {
            return Math.Round(value);
        }

        /// <summary>
        /// Null gives an empty list. Any element that is not a T throws InvalidCastException.
        /// </summary>
        public static List<T> Convert<T>(this IEnumerable items)
        {
            List<T> values = new List<T>();
            if (items != null)
            {
                foreach (object item in items)
                    values.Add((T)item);
            }

            return values;
        }

        #region Tweens
        private static void Tween(Transform transform, TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode, int cycles, Action onEndCallback)
        {
            // Every tween on a transform goes through the one Tweener component on its GameObject.
            transform.gameObject.GetOrAdd<Tweener>().Tween(parameter, start, target, time, delay, mode, cycles, onEndCallback);
        }

        /// <summary>
        /// A press of a button: a little bigger and back, then the callback
        /// </summary>
        public static void TweenScale(this Transform transform, Action onEndCallback, TweenMode mode = TweenMode.PingPong, int cycles = 1)
        {
            // Defaults: 10% larger over 0.1 seconds, then back in ping-pong mode.
            TweenScale(transform, onEndCallback, 1.1f, 0.1f, mode, cycles);
        }

        public static void TweenScale(this Transform transform, Action onEndCallback, float scale, float time, TweenMode mode = TweenMode.PingPong, int cycles = 1)
        {
            Vector3 start = transform.localScale;
            // The start scale is read now, so scale 1.1 on (1, 1, 1) targets (1.1, 1.1, 1.1); a
            // press during a running tween starts from the current size.
            Tween(transform, TweenParameter.Scale, start, start * scale, time, 0f, mode, cycles, onEndCallback);
        }

        public static void TweenScale(this Transform transform, Action onEndCallback, Vector3 start, Vector3 target, float time, TweenMode mode = TweenMode.OneWay, int cycles = 1)
        {
            Tween(transform, TweenParameter.Scale, start, target, time, 0f, mode, cycles, onEndCallback);
        }

        public static void TweenPosition(this Transform transform, Action onEndCallback, Vector3 target, float time = 0.5f, TweenMode mode = TweenMode.OneWay, int cycles = 1)
        {
            // Starts from the current local position and takes half a second by default.
            Tween(transform, TweenParameter.Position, transform.localPosition, target, time, 0f, mode, cycles, onEndCallback);
        }

        public static void TweenPosition(this Transform transform, Action onEndCallback, Vector3 start, Vector3 target, float time, TweenMode mode = TweenMode.OneWay, int cycles = 1, float delay = 0f)
        {
            Tween(transform, TweenParameter.Position, start, target, time, delay, mode, cycles, onEndCallback);
        }

        public static void StopAllTweens(this Transform transform)
        {
            // Only stops an existing Tweener; none is added here.
            Tweener tweener = transform.GetComponent<Tweener>();
            if (tweener != null)
                tweener.Stop();
        }
        #endregion

        #region Languages
        /// <summary>
        /// The two-letter code of a language: English is "en"
        /// </summary>
        public static string ToSmall(this SystemLanguage language)
        {
            // Matches the enum name against the English names of neutral cultures, e.g. English
            // gives "en". A name that matches no culture falls back to the lowercased enum name,
            // e.g. Unknown gives "unknown".
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.EnglishName == language.ToString())
                    return culture.TwoLetterISOLanguageName;
            }

            return language.ToString().ToLower();
        }

        public static SystemLanguage ToLanguage(this string small)
        {
            // The reverse lookup runs ToSmall on every enum value in turn, so each call scans all
            // cultures many times. The first match wins, and no match gives Unknown.
            foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
            {
                if (language.ToSmall() == small)
                    return language;
            }

            return SystemLanguage.Unknown;
        }
        #endregion

        #region JSON
        /// <summary>
        /// A value of a dictionary read from JSON, as T (default when absent)
        /// </summary>
        public static T Extract<T>(this Dictionary<string, object> dictionary, string key)
        {
            object value;
            // A null dictionary, a missing key or a null value all give default(T).
            if (dictionary == null || !dictionary.TryGetValue(key, out value) || value == null)
                return default(T);

            return (T)ConvertValue(value, typeof(T));
        }

        private static object ConvertValue(object value, Type type)
        {
            // A value that already has the wanted type is returned unchanged.
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(string))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // JSON arrays arrive as lists and are copied into a new object[].
            if (type == typeof(object[]) && value is IList list)
            {
                object[] array = new object[list.Count];
                list.CopyTo(array, 0);
                return array;
            }
            // bool.Parse accepts "true" and "False" in any case and throws on other text.
            if (type == typeof(bool) && value is string text)
                return bool.Parse(text);

            // Everything else goes through ChangeType with the invariant culture, e.g. a long 5
            // becomes the int 5 and "1.5" reads as 1.5 in any locale. Incompatible values throw.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static string ToJSON(this Dictionary<string, object> dictionary)
        {
            // Serialized by Json.NET with its default settings.
            return JsonConvert.SerializeObject(dictionary);
        }
        #endregion
    }
}
