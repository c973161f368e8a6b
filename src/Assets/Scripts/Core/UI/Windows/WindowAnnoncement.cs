/*
 * Pops up a translated message for a fixed number of seconds when an Annoncement message arrives
 * from StaticType.Master, which it subscribes to in Init. A new message arriving while one is on
 * screen stops the running timer, hides and reshows the window, and restarts the countdown with
 * the new text.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowAnnoncement : Window, ISubscriber
    {
        [SerializeField] private TextMeshProUGUI label = null;
        /// <summary>
        /// Seconds each announcement stays visible.
        /// </summary>
        [SerializeField] private float time = 3f;
        private Coroutine showRoutine;

        public override string Description { get => "[WindowAnnoncement] " + name; set => name = value; }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);
            if (type == Message.Annoncement)
            {
                Show(parameters.Get<string>(0));
            }
        }

        private void Show(string text)
        {
            // showRoutine is never reset to null, so once any announcement has started, every
            // later one goes through this hide-and-reshow, rerunning the hide and show effects.
            if (showRoutine != null)
            {
                StopCoroutine(showRoutine);
                Show(false);
            }

            Show(true);
            showRoutine = StartCoroutine(ShowRoutine(time, text));
        }

        private IEnumerator ShowRoutine(float t, string text)
        {
            // Text is translated when shown, so callers pass the untranslated key.
            label.text = text.Translate();
            yield return new WaitForSeconds(t);
            Show(false);
        }

        protected override void Init()
        {
            base.Init();
            if (Application.isPlaying)
            {
                StaticType.Master.AddSubscriber(this);
            }
        }
    }
}
