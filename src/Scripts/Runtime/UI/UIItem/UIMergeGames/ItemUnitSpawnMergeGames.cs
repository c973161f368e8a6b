/*
 * Animates a unit that travels along a Way, looping through its waypoints. Initialize places it on
 * waypoint 0 and aims it at waypoint 1. Update then moves it each frame at a rate scaled by the
 * unit's current speed. Reaching the Finish waypoint pays earnings with a sound and particles.
 * Reaching the Start waypoint plays the cargo particles, which fly back onto the unit after a
 * delay. Swap mirrors the icon to face each new target.
 */
using CyreLor.ATTRIBUTES;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemUnitSpawnMergeGames : UIBase, IUIItem
    {
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundGetEarningOnWay = 3;
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundGetCargoOnWay = 3;
        [SerializeField][EffectSelector] private int effectGetEarningOnWay = 3;
        [SerializeField][EffectSelector] private int effectGetCargo = 6;
        [SerializeField][EffectSelector] private int effectCargo = 7;
        [SerializeField][EffectSelector] private int effectTrail = 9;
        [SerializeField][EffectSelector] private int effectPutUnitToWay = 2;
        [SerializeField] private Image icon = default;
        [SerializeField] private TextMeshProUGUI level = default;
        /// <summary>
        /// Seconds Update waits before the first movement; Update counts this field down, so the
        /// delay is used up once.
        /// </summary>
        [SerializeField] private float delayMovement = 0.15f;
        /// <summary>
        /// Base delay before the cargo particles return; it is divided by the unit's current speed,
        /// so faster units get it back sooner.
        /// </summary>
        [SerializeField] private float delayCargo = 0.6f;
        /// <summary>
        /// Multiplier on the unit's CurrentSpeed, in local UI units per second.
        /// </summary>
        [SerializeField] private float speed = 100;
        private DataSlot dataSlot;
        private Way way;
        private Waypoint currentWaypoint;
        private Transform cargo;
        private Transform trail;
        private ParticleSystem getCargoParticles;
        private ParticleSystem getEarningParticles;
        private float currentSpeed;

        public DataSlot DataSlot => dataSlot;
        public int ID { get; set; }
        public UIItemType ItemType => UIItemType.ItemUnitSpawn;
        public DraggableObjectType Type { get => DraggableObjectType.Unit; }

        public void DestroySelf() => Destroy(gameObject);

        /// <summary>
        /// The item starts on waypoint 0, then its target is set to waypoint 1, and Swap is called
        /// so the icon already faces its first leg.
        /// </summary>
        public void Initialize(params object[] parameters)
        {
            way = parameters.Get<Way>(0);
            currentWaypoint = way.Waypoints[0];

            dataSlot = parameters.Get<DataSlot>(0);

            string slotUnitId = dataSlot.Id;
            
            ReferenceUnit referenceUnit = dataSlot.DataUnit.Reference;

            name = "ItemUnitMergeGames [" + referenceUnit.Id + "_" + slotUnitId + "]";
            level.text = referenceUnit.Level.ToString();

            Sprite icon = ResourcesLoader.Load<Sprite>(referenceUnit.IconAction);

            if (icon != null)
            {
                this.icon.sprite = icon;
            }

            rectTransform.localPosition = ((RectTransform)currentWaypoint.transform).localPosition;

            currentWaypoint = way.Waypoints[1];

            Swap();

            // A mini flight skips the put-on-way effect.
            bool miniFlight = parameters.Get<bool>(0);

            if (!miniFlight)
            {
                StaticType.Effects.Instance<IEffects>().Play(effectPutUnitToWay, rectTransform.position, Quaternion.identity);
            }

            // Both particle systems are taken from the effect pool, stopped and parented here,
            // then detached and played in Update when a waypoint is reached.
            getCargoParticles = StaticType.Effects.Instance<IEffects>().Play(effectGetCargo, rectTransform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            getCargoParticles.transform.SetParent(rectTransform);
            getCargoParticles.Stop();

            getEarningParticles = StaticType.Effects.Instance<IEffects>().Play(effectGetEarningOnWay, rectTransform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            getEarningParticles.transform.SetParent(rectTransform);
            getEarningParticles.Stop();

            trail = StaticType.Effects.Instance<IEffects>().Play(effectTrail, rectTransform.position, Quaternion.identity);

            if (trail != null)
            {
                trail.SetParent(rectTransform);
            }

            currentSpeed = dataSlot.DataUnit.CurrentSpeed;
        }

        /// <summary>
        /// Update reads CurrentSpeed every frame, so speed changes apply right away. Example: speed
        /// 100, CurrentSpeed 2 and a 0.02 s frame move the item 4 units toward the waypoint.
        /// </summary>
        private void Update()
        {
            if(delayMovement > 0)
            {
                delayMovement -= Time.deltaTime;
                return;
            }

            RectTransform targetRarnsform = (RectTransform)currentWaypoint.transform;
            Vector2 position = rectTransform.localPosition;
            Vector2 targetPosition = targetRarnsform.localPosition;

            Vector2 direction = targetPosition - position;

            position += direction.normalized * dataSlot.DataUnit.CurrentSpeed * Time.deltaTime * speed;

            float distance = Vector2.Distance(position, targetPosition);

            // A waypoint counts as reached within half the icon's width; for an 80-wide icon that
            // is 40 units, so small overshoots still register.
            if (distance < icon.rectTransform.rect.width / 2)
            {
                if (currentWaypoint.Type == WaypointType.Finish)
                {
                    dataSlot.Earning();

                    StaticType.Sounds.Instance<ISounds>().Play(soundGetEarningOnWay);
                    // Earning particles are detached so they play at the arrival point rather than
                    // follow the moving unit.
                    getEarningParticles.transform.SetParent(null);
                    getEarningParticles.transform.position = rectTransform.position;
                    getEarningParticles.Play();

                    StaticType.UI.Reaction(Message.Earnings);
                }
                else if (currentWaypoint.Type == WaypointType.Start)
                {
                    StaticType.Sounds.Instance<ISounds>().Play(soundGetCargoOnWay);
                    getCargoParticles.transform.SetParent(null);
                    getCargoParticles.Play();

                    // Example: a delayCargo of 0.6 and a CurrentSpeed of 2 return the cargo
                    // particles after 0.3 seconds.
                    StartCoroutine(CargoDelay(getCargoParticles.transform, delayCargo / dataSlot.DataUnit.CurrentSpeed));
                }

                // The next waypoint is the one after the current waypoint's Index, wrapping to 0
                // after the last, so the route loops without end.
                currentWaypoint = way.Waypoints[currentWaypoint.Index < (way.Waypoints.Length - 1) ? currentWaypoint.Index + 1 : 0];

                Swap();
            }
            // The new position is applied even on an arrival frame, so the item keeps moving while
            // its target changes.
            rectTransform.localPosition = position;
        }

        private void OnDestroy()
        {
            if (StaticType.Effects.Exists())
            {
                StaticType.Effects.Instance<IEffects>().PutIntoPool(effectGetCargo, getCargoParticles);
                StaticType.Effects.Instance<IEffects>().PutIntoPool(effectGetEarningOnWay, getEarningParticles);
            }
        }

        /// <summary>
        /// Reparents the detached cargo effect to this item, then tweens it from its current
        /// position, converted to local space, to the item's centre over 0.4.
        /// </summary>
        private IEnumerator CargoDelay(Transform effect, float value)
        {
            yield return new WaitForSeconds(value);

            effect.SetParent(rectTransform);
            effect.TweenPosition(null, transform.transform.InverseTransformPoint(effect.position), Vector3.zero, 0.4f, TweenMode.OneWay, 1, 0f);
        }

        /// <summary>
        /// Faces the icon toward the current target. Mathf.Sign gives 1 for zero, so rightward or
        /// purely vertical legs mirror the icon (x scale -1) and show the cargo if it is set;
        /// leftward legs reset the scale and hide it.
        /// </summary>
        private void Swap()
        {
            RectTransform targetRarnsform = (RectTransform)currentWaypoint.transform;
            Vector2 position = rectTransform.localPosition;

            Vector2 direction = (Vector2)targetRarnsform.localPosition - position;

            float newSignX = Mathf.Sign(direction.x);
            if (newSignX >= 0)
            {
                icon.transform.localScale = new Vector3(-1, 1, 1);
                if (cargo != null)
                {
                    cargo.gameObject.SetActive(true);
                }
            }
            else
            {
                icon.transform.localScale = new Vector3(1, 1, 1);
                if (cargo != null)
                {
                    cargo.gameObject.SetActive(false);
                }
            }
        }

        private void OnReturnClick()
        {
            dataSlot.SetState(UnitState.Normal);
        }

        public void OnPointerClick(int mouseButton)
        {
            Debug.Log(name + " OnPointerClick!");
        }

        public void OnPointerDown(int mouseButton)
        {
            Debug.Log(name + " on mouse click!");
        }

        public void OnPointerUp(int mouseButton)
        {
            Debug.Log(name + " OnPointerUp!");
        }

        public void Move(int index)
        {
        }
    }
}
