/*
 * Short message window: it shows translated text in a given color and closes itself after a number
 * of seconds. If a SetPage message arrives for one of its pages while it is on screen, it takes
 * the new parameters instead of opening again.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;

namespace CyreLor.CROWD
{
    public class WindowTimeInformer : UI.Window
    {
        [SerializeField] private TextMeshProUGUI informerText;
        /// <summary>
        /// Used when no positive time is passed.
        /// </summary>
        [SerializeField, Range(1, 10)] private int showTimeByDefault = 2;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            // The text, color and time are each read by their type with index 0 from the same
            // parameter array.
            string text = parameters.Get<string>(0);
            Color color = parameters.Get<Color>(0);
            int timeToShow = parameters.Get<int>(0);

            if (informerText != null)
            {
                informerText.text = text.Translate();
            }

            informerText.color = color;
            // A time of 0 or less falls back to the default, e.g. 0 gives 2 seconds with the
            // default setting.
            Close(timeToShow > 0 ? timeToShow : showTimeByDefault);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            Message reaction = message;
            // Re-runs AfterShow only for a SetPage aimed at this window's pages while it is
            // already visible, which replaces the text and calls Close again with the new time.
            if (reaction == Message.SetPage && onScreen && pages.Contains(parameters.Get<Page>(0)))
            {
                AfterShow(parameters);
            }
        }
    }
}
