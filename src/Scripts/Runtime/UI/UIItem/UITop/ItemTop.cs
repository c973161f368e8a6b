/*
 * Shows one leaderboard row from a DataMember: its place, medal, nickname and score, with sprites
 * and colours that mark the local player's own row. UpdateInfo also sets the row's sibling index
 * from the member's place, so the rows appear in rank order.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class ItemTop : UIBase, IUIItem
    {
        [SerializeField] private Image iconMedal = default;
        [SerializeField] private Image backItem = default;
        [SerializeField] private Image backResource = default;
        [SerializeField] private Image backAvatar = default;
        [SerializeField] private Image iconAvatar = default;
        [SerializeField] private TextMeshProUGUI place = default;
        [SerializeField] private TextMeshProUGUI nick = default;
        [SerializeField] private TextMeshProUGUI score = default;
        [SerializeField] private Sprite bronzeMedal = default;
        [SerializeField] private Sprite silverMedal = default;
        [SerializeField] private Sprite goldMedal = default;
        [SerializeField] private Sprite backItemMy = default;
        [SerializeField] private Sprite backItemOther = default;
        [SerializeField] private Sprite backResorceMy = default;
        [SerializeField] private Sprite backResourceOther = default;
        [SerializeField] private Sprite backPlaceMy = default;
        [SerializeField] private Sprite backPlaceOther = default;
        [SerializeField] private Color colorNameMy = default;
        [SerializeField] private Color colorNameOther = default;
        [SerializeField] private Color colorBackAvaMy = default;
        [SerializeField] private Color colorBackAvaOther = default;
        [SerializeField] private Color colorAvaMy = default;
        [SerializeField] private Color colorAvaOther = default;

        private DataMember dataMember;

        public int ID { get; set; }
        public UIItemType ItemType => UIItemType.ItemTop;

        public void DestroySelf() => Destroy(gameObject);

        public void Initialize(params object[] parameters)
        {
            dataMember = parameters.Get<DataMember>(0);

            UpdateInfo();
        }

        public void UpdateInfo()
        {
            // Place is zero-based; p is the one-based rank shown to the player.
            long p = dataMember.Place + 1;

            // Ranks 1 to 3 get gold, silver or bronze medals. Lower ranks get a plain place
            // background, mine or other, and the number text is shown only for them.
            iconMedal.sprite = p == 1 ? goldMedal : p == 2 ? silverMedal : p == 3 ? bronzeMedal : dataMember.IsMe ? backPlaceMy : backPlaceOther;
            place.gameObject.SetActive(p > 3);
            place.text = p.ToString();
            // A null or empty nickname falls back to "Player_" followed by the player id.
            nick.text = dataMember.Nick.IsNullOrEmpty() ? "Player_" + dataMember.PlayerId : dataMember.Nick;
            score.text = dataMember.Score.ToFormatNumber();
            // Using Place as the sibling index puts rank 0 first among its siblings, so the list
            // order follows the leaderboard.
            rectTransform.SetSiblingIndex((int)dataMember.Place);

            backItem.sprite = dataMember.IsMe ? backItemMy : backItemOther;
            backResource.sprite = dataMember.IsMe ? backResorceMy : backResourceOther;
            backAvatar.color = dataMember.IsMe ? colorBackAvaMy : colorBackAvaOther;
            iconAvatar.color = dataMember.IsMe ? colorAvaMy : colorAvaOther;
            nick.color = dataMember.IsMe ? colorNameMy : colorNameOther;
        }

        public void Move(int index)
        {
        }
    }
}
