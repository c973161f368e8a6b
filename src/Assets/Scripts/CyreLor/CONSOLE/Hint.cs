/*
 * Holds one Cheat with a set of argument strings and turns them into full console commands, which
 * the console adds to its list of hint and lookup entries.
 */
using System;
using UnityEngine;

namespace CyreLor.CONSOLE
{
    [Serializable]
    public class Hint
    {
        [SerializeField] private Cheat cheat;
        [SerializeField] string[] values;
        public string[] list
        {
            get
            {
                // Each entry is the cheat followed by a space and one value, so the console can
                // match it against whole typed lines.
                string[] result = new string[values.Length];
                for (int i = 0; i < result.Length; i++)
                    result[i] = cheat + " " + values[i];
                return result;
            }
        }
    }
}
