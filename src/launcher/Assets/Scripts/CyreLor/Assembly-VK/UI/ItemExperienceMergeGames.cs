/*
 * Shows the player's rank: level or experience text, the rank icon, an experience bar, and the
 * user name from a string data entry. Start subscribes to UI and rank system messages, takes the
 * current rank and the name data, then calls UpdateInfo. A RankUp message swaps in the new rank
 * and redraws, the bar follows the rank's own OnUpdate event, and OnDestroy undoes these
 * subscriptions. It also has helpers that fly a pooled particle effect from a target to this item
 * and return it to the pool.
 */
using CyreLor.ATTRIBUTES;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemExperienceMergeGames : UIBase, ISubscriber, IUIItem
    {
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI userLevelText;
        [SerializeField] private Slider slider;
        [SerializeField] private TextMeshProUGUI userName;
        [SerializeField] private TextMeshProUGUI expText;
        [SerializeField] private Image fillExpImage;

        [SerializeField] private string dataUserNameStringId = "strings.login";

        [SerializeField, EffectSelector] private int expEffectId = 10;

        private string iconPath = "UI/Textures/Units/ship001.png";
        private IRank rank;
        private DataString dataString;
        private int id = -1;

        /// <summary>
        /// Handles only RankUp. A null rank in the parameters keeps the current rank but still
        /// redraws.
        /// </summary>
        public void Reaction(Message type, params object[] parameters)
        {
            if (type != Message.RankUp)
                return;

            var _rank = parameters.Get<IRank>(0);
            if (_rank != null)
                rank = _rank;

            UpdateInfo();
        }

        private void PlayEffect(Transform target)
        {
            var effect = ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(expEffectId, target.position, Quaternion.identity);
            // The tween ends at this item's position as read now, and its callback returns the
            // effect to the pool.
            effect.TweenPosition(() => OnEndEffect(effect), transform.position);
        }

        private void OnEndEffect(Transform effect)
        {
            Debug.Log("OnEndEffect: " + effect.name);
            // The effect goes back to the pool under the same id it was played with, as its
            // ParticleSystem component.
            ExtensionsBase.Instance<IEffects>(StaticType.Effects).PutIntoPool(expEffectId, effect.GetComponent<ParticleSystem>());
        }

        public string Description { get => "[ItemExpierence]"; set { } }

        public int ID { get; set; }

        public UIItemType ItemType => UIItemType.ItemExperience;

        public void UpdateInfo()
        {
            if (rank == null)
                return;
            rank.OnUpdate += OnUpdateRank;
            // Level text is written only when there is no expText. When expText is present it
            // shows current / max instead, for example 40 / 100.
            if (expText == null)
            {
                if (userLevelText != null)
                    userLevelText.text = rank.Level.ToString();
            }
            else
            {
                expText.text = $"{rank.Expa.current} / {rank.Expa.Max}";
            }
            if(icon != null)
            {
                Sprite loadIcon = ResourcesLoader.Load<Sprite>(rank.Icon);
                if (loadIcon != null)
                    icon.sprite = loadIcon;
            }
            OnUpdateRank();
            UpdateUserName();
        }

        private void OnUpdateRank()
        {
            // Percent is cast to float and applied to both the slider and the fill image.
            // Image.fillAmount is clamped to 0..1, so a fraction such as 0.4 fills 40%.
            if (slider)
                slider.value = (float)rank.Expa.Percent;
            if (fillExpImage)
                fillExpImage.fillAmount = (float)rank.Expa.Percent;
        }
        private void Start()
        {
            if (!Application.isPlaying)
                return;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.RankSystem, this);
            rank = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current;

            if (dataString == null)
                dataString = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataUserNameStringId);
            if(dataString != null)
                dataString.OnChangedItem += UpdateUserName;

            UpdateInfo();
        }

        private void UpdateUserName()
        {
            if (dataString != null && userName != null)
                userName.text = dataString.Value;
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.RankSystem, this);
            if (rank != null)
                rank.OnUpdate -= OnUpdateRank;
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            if(dataString != null)
                dataString.OnChangedItem -= UpdateUserName;
        }

        public void Move(int index)
        {
        }

        public void Initialize(params object[] parameters)
        {
            // Only renames the object and sets its sibling index; the rank data comes from Start
            // instead.
            name = parameters.Get<string>(0) ?? "ItemExperience";
            transform.SetSiblingIndex(parameters.Get<int>(0));
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
