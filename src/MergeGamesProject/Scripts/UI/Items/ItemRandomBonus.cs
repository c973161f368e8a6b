/*
 * Runs a clickable bonus sprite that flies in, walks back and forth along a Way of waypoints, and
 * flies off after the bonus's ShowTime. Initialize picks the starting waypoint near the current
 * position, moves the item one screen height up and to the left, and tweens it onto that waypoint.
 * The ended flag keeps Update idle until the tween's callback clears it. Update then steers toward
 * the current waypoint, turns around at either end, and starts the exit tween when time runs out.
 * A click requests the RandomBonus page, and any change to the bonus data destroys the item.
 */
namespace CyreLor.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemRandomBonus : UIBase, IUIItem
    {
        [SerializeField] private float speed = 200; // NO HIDE
        [SoundMixerSelector(SoundMixer.UI)]
        [SerializeField] private int soundButtonClick = 12; // NO HIDE
        [SerializeField] private Button button;
        [SoundMixerSelector(SoundMixer.UI)]
        [SerializeField] private int soundRandomBonus;
        /// <summary>
        /// Walking direction along the waypoint array, +1 or -1. It is also written to the x scale
        /// to mirror the sprite.
        /// </summary>
        private int dir = 1;

        private Way way;
        private float time;
        private Waypoint currentWaypoint;
        // PRIVATE
        private DataRandomBonus randomBonus;
        private bool ended;

        // PROPERTIES
        public int ID { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }
        public UIItemType ItemType { get { return UIItemType.ItemRandomBonus; } }
        public DraggableObjectType Type => DraggableObjectType.Unit;

        // FUNCTIONS
        public void DestroySelf() => Destroy(gameObject);

        public void Initialize(object[] parameters)
        {
            way = parameters.Get<Way>(0);
            currentWaypoint = way.Waypoints[0];
            currentWaypoint = way.GetNear(transform.position);

            randomBonus = parameters.Get<DataRandomBonus>(0);
            randomBonus.OnChangedItem += OnChangedItem;

            name = $"ItemRandomBonus [{randomBonus.Id}]";
            this.rectTransform.anchoredPosition = ((RectTransform)currentWaypoint.transform).anchoredPosition;
            // Start of the show time. It is set before the entry tween, so the flight in counts
            // toward ShowTime.
            time = Time.time;

            button.onClick.AddListener(OnPointerClick);
            Instance<ISounds>(StaticType.Sounds).Play(soundRandomBonus);
            
            ended = true;
            transform.localPosition += new Vector3(-1, 1, 0) * Screen.height;
            transform.TweenPosition(() => StartMovement(), currentWaypoint.transform.localPosition, 3);
        }

        private void StartMovement() => ended = false;

        private void Update()
        {
            if (ended)
                return;

            var rect = (RectTransform)currentWaypoint.transform;
            var direction = (rect.anchoredPosition - rectTransform.anchoredPosition);
            // Moves at speed units per second in anchored space toward the waypoint, independent
            // of frame rate.
            rectTransform.anchoredPosition += direction.normalized* Time.deltaTime * speed;

            // Coming within 5 units counts as arrival. Turning relies on each waypoint's Index
            // matching its position in way.Waypoints. With four waypoints, reaching index 3 while
            // walking forward flips dir to -1, and the next target is index 2.
            if (Vector2.Distance(rectTransform.anchoredPosition, rect.anchoredPosition) < 5)
            {
                if (dir == 1 && currentWaypoint.Index >= way.Waypoints.Length - 1)
                {
                    dir = -1;
                    var localScale = rectTransform.localScale;
                    localScale.x = dir;
                    rectTransform.localScale = localScale;
                }

                if (dir == -1 && currentWaypoint.Index == 0)
                {
                    dir = 1;
                    var localScale = rectTransform.localScale;
                    localScale.x = dir;
                    rectTransform.localScale = localScale;
                }

                currentWaypoint = way.Waypoints[currentWaypoint.Index + dir];
            }

            // Setting ended stops both movement and this check, so the exit tween starts only
            // once. The item flies off upward and in its walking direction, then destroys itself.
            if (Time.time - time > randomBonus.Reference.ShowTime)
            {
                transform.TweenPosition(() => DestroySelf(), transform.localPosition + new Vector3(dir, 1, 0) * Screen.height, 3);
                ended = true;
            }
        }

        private void OnChangedItem() => DestroySelf();

        private void OnDestroy()
        {
            if (randomBonus != null)
                randomBonus.OnChangedItem -= OnChangedItem;
        }

        public void OnPointerClick()
        {
            Debug.Log(name + " OnPointerClick! " + randomBonus.Id);
            Instance<ISounds>(StaticType.Sounds).Play(soundButtonClick);
            Reaction(StaticType.UI, Message.RequestPage, Page.RandomBonus, randomBonus);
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
