/*
 * Shows a short notice with an optional icon image, a top caption and a bottom caption, then
 * schedules its own closing. AfterShow first reads captions, a skin flag, a color and a close time
 * from the show parameters. When player crowds are passed, it replaces those values with kill
 * texts that depend on which crowd is controlled locally. Finally it switches each element on or
 * off by whether it has content, translates the texts and calls Close with the delay.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;

namespace CyreLor.CROWD
{
    public class WindowInformer : Window
    {
        [SerializeField]
        [Range (1, 10)]
        private int showTimeByDefault = 2;

        [SerializeField]
        private Image informerIcon;
        [SerializeField]
        private TextMeshProUGUI informerTopText;
        [SerializeField]
        private TextMeshProUGUI informerBottomText;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Values are pulled with Get<T>: index 0 and 1 for the two strings and the two crowds,
            // index 0 for the Boolean, Color and int.
            String icon = (String)parameters.Get<String>(0);
            String message = (String)parameters.Get<String>(1);

            Boolean showSkin = (Boolean)parameters.Get<Boolean>(0);

            Color changeColor = parameters.Get<Color>(0);

            int timeToClose = parameters.Get<int>(0);
            // Reset on every show, because the kill branches below recolor the top caption and
            // that color would otherwise carry over to the next notice.
            informerTopText.color = Color.white;

            PlayerCrowd me = parameters.Get<PlayerCrowd>(0);
            PlayerCrowd other = parameters.Get<PlayerCrowd>(1);

            // me is the crowd the notice is about and other is the one credited with the kill.
            // With no other, a local me gets only a red caption and a hidden icon. A remote me
            // credits the local player and shows its nick in its color.
            if (me != null)
            {
                if (other != null)
                {
                    if (other.Controller.IsMine)
                    {
                        icon = "caption_you_kill".Translate();
                    }
                    else
                    {
                        icon = other.Nick + "caption_kill_to".Translate();
                    }

                    informerTopText.color = other.Color;

                    if (me.Controller.IsMine)
                    {
                        message = "caption_you".Translate();
                        informerBottomText.color = Color.red;

                        showSkin = true;
                    }
                    else
                    {
                        message = me.Nick;
                        changeColor = me.Color;
                        showSkin = true;
                    }

                }
                else
                {
                    if (me.Controller.IsMine)
                    {
                        icon = "caption_killed".Translate();
                        message = "";
                        informerTopText.color = Color.red;

                        showSkin = false;
                    }
                    else
                    {
                        icon = "caption_you_kill".Translate();
                        message = me.Nick;
                        changeColor = me.Color;
                        showSkin = true;
                    }
                }
            }

            informerIcon.gameObject.SetActive(showSkin);
            // A label whose text is empty stays hidden; the bottom text and its color are only
            // written when there is a message.
            informerTopText.gameObject.SetActive(!icon.IsNullOrEmpty());
            informerBottomText.gameObject.SetActive(!message.IsNullOrEmpty());

            informerTopText.text = icon.Translate();

            if (!message.IsNullOrEmpty())
            {
                informerBottomText.text = message.Translate();
                informerBottomText.color = changeColor;
            }

            // Example: a passed time of 5 gives Close(5); 0 or -1 fall back to showTimeByDefault,
            // 2 unless changed in the inspector.
            Close(timeToClose > 0 ? timeToClose : showTimeByDefault);
        }
    }
}
