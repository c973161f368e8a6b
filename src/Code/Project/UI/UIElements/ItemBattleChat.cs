/*
 * One line of the battle chat feed: performer, action and victim as colored rich text, plus
 * optional weapon and headshot icons. Initialize pulls three strings, a team number, a sprite and
 * a headshot flag out of the parameters. It passes them to Init with index 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemBattleChat : UIBase, IUIItem
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField]
        private int id;

        [SerializeField]
        private Text performerText;
        [SerializeField]
        private Text actionText;
        [SerializeField]
        private Text victimText;

        [SerializeField]
        private Color[] colors;

        [SerializeField]
        private Image headShotIcon;
        [SerializeField]
        private Image weaponIcon;
        #endregion

        public int ID { get { return id; } set { id = value; } }

        public UIItemType ItemType { get { return UIItemType.ItemBattleChat; } }

        public void Initialize(object[] parameters)
        {
            // Strings are read in performer, victim, action order to match Init's parameter order.
            Init(
                0,
                parameters.Get<string>(0),
                parameters.Get<string>(1),
                parameters.Get<string>(2),
                parameters.Get<int>(0),
                parameters.Get<Sprite>(0),
                parameters.Get<bool>(0));
        }

        public void Move(int index)
        {
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        //================================================================================
        // Methods
        //================================================================================
        #region Methods
        private void Init(int index, string performer, string victim, string action, int team, Sprite weapon, bool isHeadShot)
        {
            Debug.LogWarningFormat("Init: {0}; {1}; {2}; {3}; {4}", performer, victim, action, team, isHeadShot);
            // Colors are listed as performer, action, victim. The performer takes the team's
            // color, the action white and the victim the other team's color. Team 0 uses colors[0]
            // against colors[1]; any other team uses colors[team] against colors[0], so colors
            // needs at least team + 1 entries.
            var realColor = new[] { colors[team], Color.white, colors[team == 0 ? 1 : 0] };
            for (int i = 0; i < realColor.Length; i++)
            {
                realColor[i].a = 1.0f / index;
            }
            if (weapon != null && weaponIcon != null)
            {
                weaponIcon.sprite = weapon;
                weaponIcon.gameObject.SetActive(true);
            }
            else
            {
                weaponIcon.gameObject.SetActive(false);
            }
            headShotIcon.gameObject.SetActive(isHeadShot);
            // Each name is wrapped with FormatString and a color tag built from ToHex on its
            // chosen color.
            performerText.text = performer.FormatString("color:" + realColor[0].ToHex());
            // The action text is shown only for the connect and disconnect labels. For other
            // actions it stays hidden, though its translated text is still set.
            actionText.gameObject.SetActive(action == "label_connected" || action == "label_disconnected");
            actionText.text = " " + action.Translate().FormatString("color:" + realColor[1].ToHex()) + " ";
            victimText.text = victim.FormatString("color:" + realColor[2].ToHex());

            Debug.Log("Item: " + performerText.text + " initialized!", this);
            Move(index);
        }

        #endregion
    }
}
