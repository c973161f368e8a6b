/*
 * Displays a boost icon with translated info text and registers itself as a UI subscriber while it
 * exists. Initialize reads the icon path, info text key, id and boost type from its parameters.
 * Start adds the subscription and OnDestroy removes it, while Reaction ignores every message.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemBoostIconMergeGames : UIBase, IUIItem, ISubscriber
    {
        [SerializeField] private BoostIconType type;
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI boostInfoText;
        [SerializeField] private Button button;
        private int id = -1;
        private string iconString = "";

        public int ID { get => id; set => id = value; }

        public UIItemType ItemType => UIItemType.ItemBoostIcon;

        public string Description { get => "[ItemBoostIcon]"; set { } }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            iconString = parameters.Get<string>(0);
            // Skipped when the path is empty, so the prefab's own sprite stays.
            if (icon != null && !string.IsNullOrEmpty(iconString))
                icon.sprite = Resources.Load<Sprite>(iconString);
            if (boostInfoText != null)
                boostInfoText.text = parameters.Get<string>(1).Translate();
            id = parameters.Get<int>(0);
            type = parameters.Get<BoostIconType>(0);
        }

        public void Move(int index)
        {
        }

        public void Reaction(Message message, params object[] parameters)
        {
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
