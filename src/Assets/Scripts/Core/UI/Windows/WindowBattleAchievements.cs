/*
 * Briefly shows a translated battle achievement and its points, fading the CanvasGroup in over one
 * second, holding for three seconds and fading out over three. Start makes the group fully
 * transparent so nothing is visible until the first request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowBattleAchievements : Window
    {
        [SerializeField] private Text action = null;
        [SerializeField] private Text points = null;
        [SerializeField] private CanvasGroup group;

        protected override void Start()
        {
            base.Start();
            group.alpha = 0f;
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.BattleAchieveRequest)
            {
                action.text = parameters.Get<string>(0).Translate();
                // Points always get a leading plus sign, for example 25 becomes "+25".
                points.text = string.Format("+{0}", parameters.Get<int>(0));
                // Each request starts its own coroutine; earlier ones are not stopped, so
                // overlapping requests all write to the same alpha.
                StartCoroutine(ShowRoutine(1f));
            }
        }

        private IEnumerator ShowRoutine(float timer)
        {
            float time = timer;
            // Alpha grows in step with elapsed time; with a duration of 1 second, after 0.25
            // seconds timer is 0.75 and alpha is 0.25.
            while(timer > 0f)
            {
                timer -= Time.deltaTime;
                group.alpha = 1f - timer / time;
                yield return null;
            }

            yield return new WaitForSeconds(3f);

            // Reuses both variables for the three-second fade-out, where alpha equals the fraction
            // of time remaining.
            timer = time = 3f;

            while (timer > 0f)
            {
                timer -= Time.deltaTime;
                group.alpha = timer / time;
                yield return null;
            }
        }
    }
}
