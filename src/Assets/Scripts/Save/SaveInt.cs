/*
 * A save parameter that parses its stored text as an int in the invariant culture, giving 0 when
 * the text cannot be parsed.
 */
using System;
using System.Globalization;

namespace CyreLor
{
    [Serializable]
    public class SaveInt : SaveParameter
    {
        public SaveInt(SaveKey key, int value) : base(key, value) { }

        public override object Parse(string text)
        {
            int result;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}
