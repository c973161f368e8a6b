/*
 * Writes messages to the Unity console, coloring each bracketed segment on its own.
 */
using UnityEngine;

namespace CyreLor
{
    public static class ColoredDebug
    {
        /// <summary>
        /// Wraps the whole message in brackets so it becomes a single segment, colored with the
        /// given RichColor.
        /// </summary>
        public static void Log(object msg, Object context, RichColor color)
        {
            Log("[" + msg + "]", context, color.ToStringColor());
        }

        /// <summary>
        /// Splits on '[' so each bracketed segment takes the next color, while text after ']' stays
        /// plain. For "Hit [enemy] for [10]" with two colors, "enemy" gets the first and "10" the
        /// second. With fewer colors than segments, it logs both counts and applies the first color
        /// to the whole message, or leaves it plain when no color is given.
        /// </summary>
        public static void Log(object msg, Object context, params string[] colors)
        {
            string localMessage = msg.ToString();
            string[] parts = localMessage.Split('[');
            string definitiveMessage = parts[0];
            
            if (colors.Length < parts.Length - 1)
            {
                Debug.Log("Parts: " + parts.Length + "; Colors: " + colors.Length);
                definitiveMessage = localMessage;
                if (colors.Length > 0)
                {
                    definitiveMessage = definitiveMessage.FormatString("color:" + colors[0]);
                }
            }
            else
            {
                for (int i = 1; i < parts.Length; i++)
                {
                    string item = parts[i];
                    string[] subitems = item.Split(']');
                    if (subitems.Length > 0)
                    {
                        definitiveMessage += subitems[0].FormatString("color:" + colors[i - 1]);
                        if (subitems.Length > 1)
                        {
                            definitiveMessage += subitems[1];
                        }
                    }
                    else
                    {
                        definitiveMessage += item;
                    }
                }
            }

            Debug.Log(definitiveMessage, context);
        }
    }
}
