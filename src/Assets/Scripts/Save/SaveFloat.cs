/*
 * A save parameter that parses its stored text as a float in the invariant culture, giving 0 when
 * the text cannot be parsed.
 */
using System;
using System.Globalization;

namespace CyreLor
{
    [Serializable]
    public class SaveFloat : SaveParameter
    {
        public SaveFloat(SaveKey key, float value) : base(key, value) { }

        public override object Parse(string text)
        {
            float result;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
        }
    }
}
