/*
 * Extension and helper methods shared across the game: list conversion, number, time and color
 * formatting, rich-text tag wrapping, transform search and reparenting, random picks, mappings
 * between customize types and weapon slots, and thin wrappers over localization, saves and the UI
 * item factory. Get<T> lets message handlers pull typed values out of params object[] lists by
 * type and order instead of position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
	public static class ExtensionMethods {
		/// <summary>
		/// Casts each element to T, so an element that is not a T throws InvalidCastException.
		/// </summary>
		public static List<T> Convert<T>(this List<IReference> references) {
			List<T> values = new List<T>();
			foreach(IReference item in references) {
				values.Add((T)item);
			}

			return values;
		}

		/// <summary>
		/// Null input gives an empty list rather than null.
		/// </summary>
		public static List<IReference> Convert<T>(this List<T> references) where T: IReference {
			List<IReference> values = new List<IReference>();
			if(references != null) {
				foreach(T item in references) {
					values.Add(item);
				}
			}

			return values;
		}
		public static Vector3 ToUI(this Vector3 world) {
			return world /= StaticType.UI.Instance<IUI>().K;
		}

		public static Vector2 From3DToUI(this Vector3 world, IMainCamera mainCamera, IUI ui) {
			// Returns viewport coordinates, 0 to 1 across the camera view; the implicit Vector3 to
			// Vector2 conversion drops the depth.
			return mainCamera.Camera.WorldToViewportPoint(world);
		}

		public static IUIItem Create(this UIItemType type, Transform root, params object[] parameters) {
			return type.Create<IUIItem>(root, parameters);
		}

		public static T Create<T>(this UIItemType type, Transform root, params object[] parameters) where T: IUIItem {
			return UI.ItemsFactory.Instance.Create<T>(type, root, parameters);
		}

		/// <summary>
		/// Splits the whole number into groups of three digits from the right, zero-padding all but
		/// the leading group, joined by a comma for English and a space otherwise. E.g. 1005 gives
		/// 005 and 1, so 1,005; zero and negatives give 0.
		/// </summary>
		public static string ToFormatNumberSimple(this double number) {
			double value = number;
			string result = "";

			if(value > 0) {
				while(value > 0) {
					double part = value % 1000.0;
					string resultPart = part >= 100 || part == value ? part.ToString() : part >= 10 ? ("0" + part.ToString()) : ("00" + part.ToString());
					value = Math.Floor(value / 1000.0);
					result = resultPart + (result.IsNullOrEmpty() ? "" : ((Application.systemLanguage == SystemLanguage.English ? "," : " ")) + result);
				}
			}

			if(result.IsNullOrEmpty()) {
				result = "0";
			}
			return result;
		}

		/// <summary>
		/// Divides by 1000 while the value is at least one million, counting steps for the suffix,
		/// then truncates and groups digits. E.g. 2,500,000 becomes 2500 after one step, giving
		/// 2,500k; 999,999 stays 999,999.
		/// </summary>
		public static string ToFormatNumber(this double number) {
            double value = number;
            int pow = 0;
            while(value >= 1000000.0) {
                value /= 1000.0;
                pow++;
            }

            string suffix = "";
            switch(pow) {
                case 1: suffix = "k"; break;
                case 2: suffix = "m"; break;
                case 3: suffix = "b"; break;
                case 4: suffix = "t"; break;
                case 5: suffix = "aa"; break;
                case 6: suffix = "ab"; break;
                case 7: suffix = "bb"; break;
                case 8: suffix = "cc"; break;
                case 9: suffix = "dd"; break;
            }

            string result = "";
            long uiValue = (long)value;

            if(uiValue >= 1000.0) {
                while(uiValue > 0) {
                    long part = uiValue % 1000;
                    string resultPart = part >= 100 || part == uiValue ? part.ToString() : part >= 10 ? ("0" + part.ToString()) : ("00" + part.ToString());
                    uiValue /= 1000;
                    result = resultPart + (result.IsNullOrEmpty() ? "" : ((Application.systemLanguage == SystemLanguage.English ? "," : " ")) + result);
                }
            } else {
                // Values under 1000, negatives included, are printed as is.
                result = uiValue.ToString();
            }
  
            return result + suffix;
        }

		public static string ToFormatNumber(this float number) {
			return ToFormatNumber((double)number);
		}

		public static int GetPow(this double number) {
			// Truncates the base-10 logarithm, e.g. 2500 gives 3.
			return (int)Mathf.Log10((float)number);
		}

		public static string ToFormatNumber(this long number) {
			return ToFormatNumber((double)number);
		}

		public static double CurrentTime() {
			return ExtensionsBase.CurrentTime();
		}

		/// <summary>
		/// Keys each entity by its ID; a later entity with an ID already seen replaces the earlier
		/// one.
		/// </summary>
		public static Dictionary<int, T> ToDicrionary<T>(this T[] list) where T: IEntity {
			var dictionary = new Dictionary<int, T>();
			for(int i = 0; i < list.Length; i++) {
				dictionary[list[i].ID] = list[i];
			}

			return dictionary;
		}

		public static Dictionary<int, T> ToDicrionary<T>(this List<T> list) where T: IEntity {
			return ToDicrionary(list.ToArray());
		}

		public static void AddSubscriberFromChildren<T>(this MonoBehaviour monoBehaviour, ISender sender) where T: ISubscriber {
			// GetComponentInChildren also checks the object itself, and only the first component
			// found is added.
			var subscriber = monoBehaviour.GetComponentInChildren<T>();
			if(subscriber != null) {
				sender.AddSubscriber(subscriber);
			}
		}

		public static string GetName(this Component component) {
			if(component != null) {
				return component.name;
			}

			return "NULL";
		}

		/// <summary>
		/// Several customize types share a slot: Head and Helmet, Body and Jacket, Legs and Pants,
		/// Extra and Bags. Anything unmapped gives None.
		/// </summary>
		public static WeaponSlot ToSlot(this CustomizeType slot) {
			switch(slot) {
				case CustomizeType.Head: return WeaponSlot.Helmet;
				case CustomizeType.Body: return WeaponSlot.Jacket;
				case CustomizeType.Extra: return WeaponSlot.Bags;
				case CustomizeType.Legs: return WeaponSlot.Pants;
				case CustomizeType.Bags: return WeaponSlot.Bags;
				case CustomizeType.Boots: return WeaponSlot.Boots;
				case CustomizeType.Glasses: return WeaponSlot.Glasses;
				case CustomizeType.Gloves: return WeaponSlot.Gloves;
				case CustomizeType.Helmet: return WeaponSlot.Helmet;
				case CustomizeType.Jacket: return WeaponSlot.Jacket;
				case CustomizeType.Neck: return WeaponSlot.Neck;
				case CustomizeType.Pants: return WeaponSlot.Pants;
				case CustomizeType.Vest: return WeaponSlot.Vest;
			}

			return WeaponSlot.None;
		}

		/// <summary>
		/// Maps only to the specific customize types, so ToType(ToSlot(Head)) is Helmet, not Head;
		/// unmapped slots give None.
		/// </summary>
		public static CustomizeType ToType(this WeaponSlot slot) {
			switch(slot) {
				case WeaponSlot.Bags: return CustomizeType.Bags;
				case WeaponSlot.Boots: return CustomizeType.Boots;
				case WeaponSlot.Glasses: return CustomizeType.Glasses;
				case WeaponSlot.Gloves: return CustomizeType.Gloves;
				case WeaponSlot.Helmet: return CustomizeType.Helmet;
				case WeaponSlot.Jacket: return CustomizeType.Jacket;
				case WeaponSlot.Neck: return CustomizeType.Neck;
				case WeaponSlot.Pants: return CustomizeType.Pants;
				case WeaponSlot.Vest: return CustomizeType.Vest;
			}
			return CustomizeType.None;
		}

		public static string ToStringDebug(this object[] parameters) {
			string description = "\n";
			for(int i = 0; i < parameters.Length; i++) {
				description += ("[" + i + "]" + parameters[i] + " (" + (parameters[i] != null ? parameters[i].GetType().ToString() : "null") + ")\n");
			}
			return description;
		}

		public static string ToStringDebug<T>(this List<T> list) {
			string description = "\n";
			for(int i = 0; i < list.Count; i++) {
				description += ("[" + i + "]" + list[i] + " (" + list[i].GetType() + ")\n");
			}
			return description;
		}

		public static string GetTypeName(this ItemShopType item) {
			switch(item) {
				case ItemShopType.ItemGrenade: return "Grenade/";
				case ItemShopType.ItemTurret: return "Turret/";
				case ItemShopType.ItemConsumable: return "Consumable/";
				case ItemShopType.ItemPrimary: return "Primary/";
				case ItemShopType.ItemSecondary: return "Secondary/";
				case ItemShopType.ItemVest: return "Body/";
				case ItemShopType.ItemBags: return "Belt/";
				case ItemShopType.ItemHelmet: return "Hat/";
				default: return "None/";
			}
		}

		/// <summary>
		/// Resets local scale to one after reparenting, so the given position and rotation apply in
		/// the new parent's space at unit scale.
		/// </summary>
		public static void SetParent(this Transform transform, Transform parent, Vector3 localPosition, Vector3 localEuler = new Vector3()) {
			transform.SetParent(parent);
			transform.localScale = Vector3.one;
			transform.localPosition = localPosition;
			transform.localEulerAngles = localEuler;
		}

		public static void SetParentEmpty(this Transform transform, Transform parent) {
			SetParent(transform, parent, Vector3.zero);
		}

		public static string Translate(this string key) {
			// The key itself is the fallback when no localization service is registered or it has
			// no entry for the key.
			if(!StaticType.Localization.Exists()) {
				return key;
			}

			string result = key;
			if(!StaticType.Localization.Instance<ILocalization>().TryLocalize(key, out result)) {
				return key;
			}
			return result;
		}

		public static void Set(this SaveKey key, object value) {
			Saves.Set(key, value);
		}

		public static string Get(this SaveKey key, string defaultValue) {
			return Saves.Get(key, defaultValue);
		}

		public static int Get(this SaveKey key, int defaultValue) {
			return Saves.Get(key, defaultValue);
		}

		public static float Get(this SaveKey key, float defaultValue) {
			return Saves.Get(key, defaultValue);
		}

		public static string ToStringColor(this RichColor color) {
			return color.ToString().ToLower();
		}

		public static string Suffix(this SettingName setting) {
			if(setting == SettingName.Sensitivity) {
				return "%";
			}
			return "";
		}

		/// <summary>
		/// Converts whole seconds to mm:ss, with an hh: prefix only when there is at least one
		/// hour. E.g. 3725 gives hour 1, minutes (3725 - 3600) / 60 = 2 and seconds 5, so 01:02:05;
		/// 125 gives 02:05.
		/// </summary>
		public static string ToTime(this int value) {
            int hour = value / 3600;
            int minuts = (value - hour * 3600) / 60;
            int seconds = value % 60;

            return (hour > 0 ? (hour.TimeFormat() + ":") : "") + minuts.TimeFormat() + ":" + seconds.TimeFormat();
		}

        public static string TimeFormat(this int value) {
            if(value < 10) {
                return "0" + value;
            } else {
                return value.ToString();
            }
        }

		public static string ToTime(this float value) {
			return ((int)value).ToTime();
		}

		public static string ToTime(this double value) {
			return ((int)value).ToTime();
		}

		public static List<T> ToList<T>(this T[] array) {
			return new List<T>(array);
		}

		public static string ToHex(this Color color) {
			// Alpha is ignored and each channel is truncated after scaling, e.g. (1, 0.5, 0) gives
			// #FF7F00.
			return "#" + ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2");
		}

		public static int Round(this int value, int power) {
			// Rounds to a multiple of ten to the power, e.g. 1234 with power 2 uses step 100 and
			// gives round(12.34) * 100 = 1200.
			int step = (int)Mathf.Pow(10, power);
			return (int)Mathf.Round((float)value / step) * step;
		}

		public static float Round(this float value, int power) {
			// Here power is the count of decimal places kept, unlike the int overload: 3.14159
			// with power 2 gives round(314.159) / 100 = 3.14.
			float step = Mathf.Pow(10, power);
			return Mathf.Round(value * step) / step;
		}

		public static double Round(this double value, int power) {
			double step = Math.Pow(10, power);
			return Math.Round(value * step) / step;
		}

		public static string GetTimeString(this DateTime dateTime) {
			return (dateTime.Hour < 10 ? "0" : "") + dateTime.Hour + ":" + (dateTime.Minute < 10 ? "0" : "") + dateTime.Minute + ":" + (dateTime.Second < 10 ? "0" : "") + dateTime.Second;
		}

		/// <summary>
		/// Joins elements from startIndex on, each after a newline, at most maxCount of them, -1
		/// meaning all the rest. E.g. eight elements with the defaults give elements 5, 6 and 7; a
		/// startIndex past the end gives an empty string.
		/// </summary>
		public static string Concat(this string[] value, int startIndex = 5, int maxCount = -1) {
			string total = "";
			if(value == null) {
				return "";
			}
			if(maxCount == -1) {
				maxCount = value.Length;
			}
			for(int i = startIndex; i < startIndex + Mathf.Min(maxCount, value.Length - startIndex); i++) {
				total += ("\n" + value[i]);
			}
			return total;
		}

		public static string GetName<T>(this T target) where T: UnityEngine.Object {
			return target == null ? "NULL" : target.name;
		}

		public static float AngleSigned(this Vector3 v1, Vector3 v2, Vector3 n) {
			// Angle from v1 to v2 in degrees, between -180 and 180, positive when their cross
			// product points along n; the factor converts radians to degrees.
			return (Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * 57.29578f);
		}

		/// <summary>
		/// Transform.Find looks only at direct children; a hit ends the search on that branch,
		/// otherwise every child is searched, so the list holds the shallowest match per branch.
		/// </summary>
		public static List<Transform> FindRecursivelyArray(this Transform transform, string name) {
			if(transform == null) {
				return new List<Transform>();
			}

			List<Transform> result = new List<Transform>();

			Transform finded = transform.Find(name);

			if(finded != null) {
				result.Add(finded);
			} else {
				foreach(Transform child in transform) {
					result.AddRange(child.FindRecursivelyArray(name));
				}
			}

			return result;
		}

		public static Transform FindRecursively(this Transform transform, string name) {
			// Depth-first: a direct child wins, then the first match inside children in order;
			// null if none.
			Transform result = transform.Find(name);
			if(result == null) {
				foreach(Transform child in transform) {
					result = child.FindRecursively(name);
					if(result != null) {
						break;
					}
				}
			}

			return result;
		}

		public static T GetOrAdd<T>(this GameObject gameObject) where T: Component {
			T component = gameObject.GetComponent<T>();
			if(component == null) {
				component = gameObject.AddComponent<T>();
			}
			return component;
		}

		public static T RandomElement<T>(this IEnumerator<T> collection) {
			if(collection == null) {
				return default(T);
			}
			int count = 0;
			// Counts in a first pass, then Reset rewinds and a roll of 1 to count steps lands on
			// the pick; count 3 and roll 2 return the second element. Null or empty gives default.
			while(collection.MoveNext()) {
				count++;
			}
			if(count == 0) {
				return default(T);
			}
			collection.Reset();
			for(int number = UnityEngine.Random.Range(1, count + 1); number > 0 && collection.MoveNext(); number--) {
			}
			return collection.Current;
		}

		/// <summary>
		/// Weights default to 200, 100, 50 and are padded with 10 or trimmed from the end to match
		/// the item count, changing a passed list in place. A roll r in [0, sum) takes the first
		/// item whose remaining sum is r or below: with the defaults, sum 350, item 0 when r &gt;=
		/// 150, item 1 when r &gt;= 50, else item 2.
		/// </summary>
		public static T RandomWeightElement<T>(this List<T> parameters, List<int> weights = null) {
			if(parameters == null || parameters.Count == 0) {
				return default(T);
			}

			if(weights == null) {
				weights = new List<int> { 200, 100, 50 };
			}

			int different = parameters.Count - weights.Count;
			if(different > 0) {
				for(int i = 0; i < different; i++) {
					weights.Add(10);
				}
			} else {
				for(int i = 0; i < -different; i++) {
					weights.RemoveAt(weights.Count - 1);
				}
			}

			int sum = 0;
			for(int i = 0; i < weights.Count; i++) {
				sum += weights[i];
			}

			int random = UnityEngine.Random.Range(0, sum);
			for(int i = 0; i < weights.Count; i++) {
				sum -= weights[i];
				if(sum <= random) {
					return parameters[i];
				}
			}

			// Reached only when no threshold was hit; then any item is picked uniformly.
			return parameters[UnityEngine.Random.Range(0, parameters.Count)];
		}

		public static T RandomElement<T>(this List<T> parameters) {
			if(parameters == null || parameters.Count == 0) {
				return default(T);
			}
			return parameters[UnityEngine.Random.Range(0, parameters.Count)];
		}

		public static T RandomElement<T>(this T[] parameters) {
			if(parameters == null || parameters.Length == 0) {
				return default(T);
			}
			return parameters[UnityEngine.Random.Range(0, parameters.Length)];
		}

		/// <summary>
		/// Like ToFormatNumberSimple but always separates groups with a space; values under 1000,
		/// negatives included, are returned unpadded. E.g. 1005 gives 1 005.
		/// </summary>
		public static string FormatNumber(this long value) {
			string result = "";

			if(value < 1000L) {
				return value.ToString();
			}

			for(; value > 0; value /= 1000L) {
				long part = value % 1000;
				string partResult = value < 1000 ? part.ToString() : (part >= 100) ? part.ToString() : ((part >= 10) ? ("0" + part.ToString()) : ("00" + part.ToString()));

				if(result.IsNullOrEmpty()) {
					result = partResult;
				} else{
					result = partResult + " " + result; 
				}
			}

			return result;
		}

		/// <summary>
		/// Parses a spec such as color:red;size:20;style:b,i with keys matched case-insensitively;
		/// each element needs a colon, and a repeated key throws on Dictionary.Add.
		/// </summary>
		public static string FormatString(this string need, string format) {
			var dictionary = new Dictionary<TextParameter, string>();
			string[] parameters = format.Split(';');
			foreach(string element in parameters) {
				string[] keyValue = element.Split(':');
				if(keyValue[0].ToLower() == "color") {
					dictionary.Add(TextParameter.Color, keyValue[1]);
				}
				if(keyValue[0].ToLower() == "size") {
					dictionary.Add(TextParameter.Size, keyValue[1]);
				}
				if(keyValue[0].ToLower() == "style") {
					dictionary.Add(TextParameter.Style, keyValue[1]);
				}
			}

			return FormatString(need, dictionary);
		}

		/// <summary>
		/// Wraps color innermost, then size, then each style in order, so the last style is
		/// outermost: Hi with color red and styles b,i becomes
		/// &lt;i&gt;&lt;b&gt;&lt;color=red&gt;Hi&lt;/color&gt;&lt;/b&gt;&lt;/i&gt;.
		/// </summary>
		public static string FormatString(this string need, Dictionary<TextParameter, string> parameters) {
			string result = need;
			if(parameters.ContainsKey(TextParameter.Color)) {
				result = string.Format("<color={0}>{1}</color>", parameters[TextParameter.Color], result);
			}
			if(parameters.ContainsKey(TextParameter.Size)) {
				result = string.Format("<size={0}>{1}</size>", parameters[TextParameter.Size], result);
			}
			if(parameters.ContainsKey(TextParameter.Style)) {
				var styles = parameters[TextParameter.Style].Split(',');
				for(int i = 0; i < styles.Length; i++) {
					result = string.Format("<{0}>{1}</{0}>", styles[i], result);
				}
			}
			return result;
		}

		public static void SetLayer(this GameObject gameObject, int layer) {
			if(gameObject == null) {
				return;
			}
			gameObject.layer = layer;
			foreach(Transform child in gameObject.transform) {
				SetLayer(child.gameObject, layer);
			}
		}

		/// <summary>
		/// Counts, from 0, the non-null elements whose runtime type is assignable to or from T and
		/// casts the one at position index; default(T) if there are fewer. E.g. in (true,
		/// Page.Base, 5) Get&lt;Page&gt;() is Page.Base and Get&lt;bool&gt;() is true, whatever
		/// their order.
		/// </summary>
		public static T Get<T>(this object[] parameters, int index = 0) {
			T result = default(T);
			int value = -1;
			Type refArgument = typeof(T);
			Type subclass = refArgument;
			for(int i = 0; i < parameters.Length; i++) {
				if(parameters[i] == null) {
					continue;
				}
				Type current = parameters[i].GetType();
				if(subclass.IsAssignableFrom(current) || current.IsAssignableFrom(subclass) || current.IsSubclassOf(refArgument)) {
					value++;
					if(value == index) {
						result = (T)parameters[i];
						break;
					}
				}
			}
			return result;
		}
	}
}
