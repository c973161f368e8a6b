/*
 * Crosshair that widens on each shot, shrinks back over time and hides while zoomed. Once Start
 * has subscribed it to UI messages, Reaction raises currentValue on each shot. Update lowers
 * currentValue every frame and turns it into the scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class Crosshair : UIBase, ISubscriber
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField] private Image image;

        [SerializeField] private float dumpForce = 1f;
        [SerializeField] private float dumpDelta = 5f;
        [SerializeField] private float dumpTime = 0.5f;

        private Coroutine dump;
        private float currentValue;
        #endregion
        public string Description { get { return $"[Crosshair] {name}"; } set { name = value; } }
        //================================================================================
        // Methods
        //================================================================================
        #region Methods

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Shot:
                    // Each shot adds dumpForce / dumpDelta, capped at dumpForce. With the defaults
                    // 1 and 5, one shot adds 0.2 and five shots reach the cap of 1.
                    currentValue += dumpForce / dumpDelta;
                    if (currentValue > dumpForce)
                    {
                        currentValue = dumpForce;
                    }
                    break;
                case Message.Zoom:
                    // The first bool parameter is true while zoomed, and a true value hides the
                    // image.
                    image.gameObject.SetActive(!parameters.Get<bool>(0));
                    break;
                default:
                    break;
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private void Update()
        {
            // Decays by dumpTime per second and stops at zero. With the default 0.5, a full spread
            // of 1 shrinks to nothing in 2 seconds.
            currentValue -= dumpTime * Time.deltaTime;
            if (currentValue < 0)
            {
                currentValue = 0;
            }
            // Scale is 1 plus the spread, so a spread of 1 doubles the crosshair's width and
            // height.
            rectTransform.localScale = Vector2.one + Vector2.one * currentValue;
        }

        private IEnumerator Dump()
        {
            yield break;
        }

        #endregion
    }
}
