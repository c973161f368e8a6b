/*
 * Holds weighted unit-level entries and a per-level generation config, both read from and written
 * to string-keyed dictionaries on top of the Reference base. ReferenceSettingsUnitLevel owns two
 * arrays of CaseItemGenerationSettings, one for gold cases and one for usual ones. Deserealize
 * rebuilds both arrays from nested dictionaries, and Serialize flattens them back the same way.
 * Generate picks one entry from the chosen array with probability proportional to its weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor
{
	[Serializable]
	public class CaseItemGenerationSettings : Reference
	{
		[SerializeField]
		private long level = 1;
		[SerializeField]
		private long weight = 1;
		public CaseItemGenerationSettings (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		public override Dictionary <string, object>  Serialize ()
		{
			Dictionary <string, object> result = base.Serialize ();
			// Only level and weight are added to the base keys. Deserealize rebuilds Name and Id
			// from these two values.
			result ["level"] = level;
			result ["weight"] = weight;
			return result;
		}
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
			level = dictionary.Extract <long> ("level");
			weight = dictionary.Extract <long> ("weight");
			// Name and Id are both derived from level and weight, so level 3 with weight 10 gives
			// "Unit 3 = 10". Two entries with the same pair end up with the same Id.
			Name = string.Format ("Unit {0} = {1}", level, weight);
			Id = string.Format ("Unit {0} = {1}", level, weight);
		}
		public long Level
		{
			get
			{
				return level;
			}
		}
		public long Weight
		{
			get
			{
				return weight;
			}
		}
	}
	[Serializable]
	public class ReferenceSettingsUnitLevel : Reference 
	{
		[SerializeField]
		private long maxUnitLevel = 1;
		[SerializeField]
		private long usualTimer = 20;
		[SerializeField]
		private long fastBuyLevel = 1;
		[SerializeField]
		private bool generatorActive = true;
		[SerializeField]
		private bool randomBonusActive = true;
		[SerializeField]
		private CaseItemGenerationSettings[] casesUsual;
		[SerializeField]
		private CaseItemGenerationSettings[] casesGold;
		public ReferenceSettingsUnitLevel () {}
		public ReferenceSettingsUnitLevel (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		public override Dictionary <string, object> Serialize ()
		{
			Dictionary <string, object> result = base.Serialize ();
			result ["maxUnitLevel"] = maxUnitLevel;
			result ["usualTimer"] = usualTimer;
			result ["fastBuyLevel"] = fastBuyLevel;
			// Each entry becomes a nested dictionary inside an object array, in array order, which
			// is the shape Deserealize casts back to Dictionary<string, object>.
			var serializeArray = new object[casesUsual.Length];
			for (int index = 0; index < casesUsual.Length; index++)
			{
				serializeArray[index] = casesUsual[index].Serialize ();
			}
			result ["casesUsual"] = serializeArray;
            serializeArray = new object[casesGold.Length];
			for (int index = 0; index < casesGold.Length; index++)
			{
				serializeArray[index] = casesGold[index].Serialize ();
			}
			result ["casesGold"] = serializeArray;
			return result;
		}
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
			maxUnitLevel = dictionary.Extract<long> ("maxUnitLevel");
			usualTimer = dictionary.Extract<long> ("usualTimer");
			fastBuyLevel = dictionary.Extract<long> ("fastBuyLevel");
			// Each element of the extracted array is cast to a dictionary and wrapped in a new
			// CaseItemGenerationSettings. Gold is read before usual, but the two fill separate
			// arrays, so the order does not change the result.
			object[] array = dictionary.Extract <object[]> ("casesGold");
			casesGold = new CaseItemGenerationSettings[array.Length];
			for (int index = 0; index < array.Length; index++)
			{
				casesGold[index] = new CaseItemGenerationSettings ((Dictionary <string, object>) array[index]);
			}
			array = dictionary.Extract <object[]> ("casesUsual");
			casesUsual = new CaseItemGenerationSettings[array.Length];
			for (int index = 0; index < array.Length; index++)
			{
				casesUsual[index] = new CaseItemGenerationSettings ((Dictionary <string, object>) array[index]);
			}
		}
		public long Level
		{
			get
			{
				return maxUnitLevel;
			}
		}
		public bool GeneratorEnabled
		{
			get
			{
				return generatorActive;
			}
		}
		public bool RandomBonusEnabled
		{
			get
			{
				return randomBonusActive;
			}
		}
		public long FastBuyLevel
		{
			get
			{
				return fastBuyLevel;
			}
		}
        // таймер для пробития ускоренной генерации
		public long UsualTimer
		{
			get
			{
				return usualTimer;
			}
        }
		// функция получения случайного уровня юнита для генерации
		public CaseItemGenerationSettings Generate (bool gold)
		{
			CaseItemGenerationSettings[] array = gold ? casesGold : casesUsual;
			// Walks down from the total weight. With weights 1, 3 and 6 the sum is 10 and value is
			// drawn from 0 to 10. Subtracting gives 9, 6 and 0, so the first item wins for value
			// from 9 to 10, the second for value from 6 up to 9, and the third otherwise, which
			// matches shares of 1/10, 3/10 and 6/10.
			long sum = 0;
			foreach (CaseItemGenerationSettings item in array)
			{
				sum += item.Weight;
			}
			float value = UnityEngine.Random.Range (0f, sum);
			foreach (CaseItemGenerationSettings item in array)
			{
				sum -= item.Weight;
				if (sum <= value)
				{
					return item;
				}
			}
			// With non-negative weights the last subtraction leaves 0, which is never above value,
			// so a non-empty array always returns inside the loop. This branch therefore handles
			// an empty array by returning null.
			if (array.Length == 0)
			{
				return null;
			}
			return array[0];
		}
    }
}
