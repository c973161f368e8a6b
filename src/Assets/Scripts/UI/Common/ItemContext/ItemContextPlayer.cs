/*
 * Keeps a screen-space marker over one player's crowd, showing the nickname, crowd count, colour
 * and a rank icon. When the crowd's root is off screen, the marker is pinned to the parent rect's
 * edge and an arrow is rotated toward it. Initialize must run before the first Update, because it
 * sets the player, the root transform and the parent rect that Update reads every frame. The count
 * label follows the player's OnChange event, and OnDestroy removes that handler.
 */
namespace CyreLor.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using CyreLor;
    using TMPro;

    public class ItemContextPlayer : UIBase, IUIItem
    {
        /// <summary>
        /// Margin, in parent-rect units, kept between the marker and the rect's edges; x applies to
        /// left and right, y to top and bottom.
        /// </summary>
        [SerializeField]
        private Vector2 offset = new Vector2(50f, 32f);
        [SerializeField]
        private TextMeshProUGUI nick, count;
        [SerializeField]
        private Image pointsBG;
        [SerializeField]
        private Image directionalArrow;
        [SerializeField]
        private RectTransform parent;
        [SerializeField]
        private Image rankIcon;
        [SerializeField]
        private RectTransform rotator;
        private PlayerCrowd player;
        private Vector3 eulerAngles;
        private Transform root;
        private bool onScreen;
        private Vector2 pos;
        /// <summary>
        /// Parent rect captured once in Initialize; Update scales and clamps against it, so later
        /// resizes of the parent are not picked up.
        /// </summary>
        private Rect rect;
        /// <summary>
        /// After each Update this holds the unclamped projected position, so pos minus center is
        /// the shift that clamping applied.
        /// </summary>
        private Vector2 center = Vector2.up;
        private Vector2 angle = Vector2.up;

        #region IItem
        public UIItemType ItemType { get { return UIItemType.ItemContextPlayer; } }

        public int ID { get; set; }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            player = parameters.Get<PlayerCrowd>(0);

            gameObject.name = player.name;

            nick.text = player.Nick;

            pointsBG.color = player.Color;

            directionalArrow.color = player.Color;

            UpdateCount();

            // Keeps the count label current; OnDestroy removes this handler so a destroyed marker
            // is no longer called.
            player.OnChange += UpdateCount;

            parent = transform.parent as RectTransform;

            IRank rank = null;

            // The local player uses the rank system's current rank. Any other player gets a rank
            // for 0.75 to 1.75 times the experience resource value, drawn anew for each marker:
            // 1000 experience gives a lookup between 750 and 1750.
            if (player.Controller.IsMine)
            {
                rank = Instance<IRankSystem>(StaticType.RankSystem).Current;
            }
            else
            {
                var baseExperience = GetData<DataResource>(ReferenceType.Resources, "resources.experience");

                rank = Instance<IRankSystem>(StaticType.RankSystem).GetRank(UnityEngine.Random.Range(0.75f, 1.75f) * baseExperience.Value);
            }

            if (rankIcon != null)
            {
                Sprite icon = ResourcesLoader.Load<Sprite>(rank.Icon);

                // The prefab's icon stays when loading fails.
                if (icon != null)
                {
                    rankIcon.sprite = icon;
                }
            }

            rect = parent.rect;

            this.center = new Vector2(rect.width / 2, rect.height / 2);

            this.root = player.Root;
        }
        #endregion

        private void OnDestroy()
        {
            if (player != null)
                player.OnChange -= UpdateCount;
        }

        private void UpdateCount()
        {
            count.text = player.Count.ToString();
        }

        private void Update()
        {
            onScreen = true;

            // The result is multiplied by the rect size below, so it is used as a fraction of the
            // parent rect.
            pos = this.root.position.From3DToUI(MainCamera, this.UI);

            pos.x *= rect.width;

            pos.y *= rect.height;

            this.center = pos;

            // Clamping keeps the marker inside the offset margins, and any axis that needed it
            // marks the marker as off screen. With a 1000 by 600 rect and the default offset, x =
            // 1100 becomes 950.
            if (pos.x > rect.width - offset.x)
            {
                pos.x = Mathf.Clamp(pos.x, offset.x, rect.width - offset.x);

                onScreen = false;
            }
            else if (pos.x < offset.x)
            {
                pos.x = Mathf.Clamp(pos.x, offset.x, rect.width - offset.x);

                onScreen = false;
            }

            if (pos.y > rect.height - offset.y)
            {
                pos.y = Mathf.Clamp(pos.y, offset.y, rect.height - offset.y);

                onScreen = false;
            }
            else if (pos.y < offset.y)
            {
                pos.y = Mathf.Clamp(pos.y, offset.y, rect.height - offset.y);

                onScreen = false;
            }

            // The nickname shows only while on screen; the comparison avoids calling SetActive
            // every frame.
            if (nick.gameObject.activeSelf != onScreen)
            {
                nick.gameObject.SetActive(onScreen);
            }

            if (onScreen)
            {
                this.eulerAngles.z = 0f;
            }
            else
            {
                // Continuing the example, center is (1100, 300) and pos is (950, 300), so the
                // vector is (-150, 0) and SignedAngle from up gives 90 degrees.
                this.eulerAngles.z = Vector2.SignedAngle(angle, pos - this.center);
            }

            this.rotator.localEulerAngles = this.eulerAngles;

            this.rectTransform.anchoredPosition = pos;
        }

        public void Move(int index)
        { }
    }
}
