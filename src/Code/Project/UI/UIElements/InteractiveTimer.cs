/*
 * Countdown label pinned to a world object that shows whole seconds and removes itself at zero.
 * Initialize forwards to StartTime, which places the label on the target, loads the caption sprite
 * and starts a coroutine. The coroutine shows the value, waits a second and starts itself again
 * until the count runs out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class InteractiveTimer : ItemContext, IUIItem
    {
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private Image captionImage;

        private bool isShowTimer;
        private Transform goTransform;

        private int timer;

        private int id;
        public int ID { get { return id; } set { id = value; } }

        public UIItemType ItemType { get { return UIItemType.InteractiveTimer; } }

        public void StartTime(int seconds, Transform position, string image)
        {
            isShowTimer=true;
            timer = seconds;
            // Offset is cleared so the label sits exactly on the target.
            LocalOffset = Vector3.zero;
            gameObject.transform.position = position.position;
            SetTarget(position);
            captionImage.sprite = ResourcesLoader.Load<Sprite>(image);
            Debug.Log("[InteractiveTimer] Instantiated ");
            StartCoroutine(GrenadeTimerCounter());
        }
        private void ShowTime()
        {
            timerText.text = timer.ToString();
        }
        private IEnumerator GrenadeTimerCounter()
        {
            ShowTime();
            yield return new WaitForSeconds(1);
            timer--;
            // Each pass starts a fresh coroutine rather than looping. From 3 the text shows 3, 2
            // and 1, and the object is destroyed after about three seconds.
            if (timer>0)
                StartCoroutine(GrenadeTimerCounter());
            else
            Destroy(gameObject);
            Debug.Log("[InteractiveTimer] timer counter value " + timer + " and Transform "+ transform.position);
        }

        /// <summary>
        /// Empty, because the position comes from the target, not from a list index.
        /// </summary>
        public void Move(int index)
        {
        }

        public void Initialize(object[] parameters)
        {
             this.StartTime(parameters.Get<int>(0), parameters.Get<Transform>(0), parameters.Get<string>(0));
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        protected override void SetTarget(Transform target)
        {
            if (target != null)
                base.SetTarget(target);
            else
                base.SetTarget(null);

            return;
        }

    }
}
