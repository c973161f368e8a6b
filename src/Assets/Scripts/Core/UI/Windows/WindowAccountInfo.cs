/*
 * Shows the player's login name, rank name, rank icon, experience fill and formatted credits.
 * Awake looks up the login string and the credits resource and subscribes to credit changes. Each
 * change redraws the whole panel, including the rank read from the rank system; OnDestroy removes
 * that handler.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;


namespace CyreLor.UI
{
    public class WindowAccountInfo : Window
    {
        [SerializeField] private string dataLoginId = "strings.login";
        [SerializeField] private Text login = null;
        [SerializeField] private Text level = null;
        [SerializeField] private Text credits = null;
        [SerializeField] private Image expa = null;
        [SerializeField] private Image rank = null;
        private DataString dataLogin;
        private DataResource dataCredits;

        public override string Description { get => "[WindowAccountInfo] " + name; set => name = value; }

        private void Awake()
        {
            base.Awake();
            // dataLoginId is serialized, so each instance can point at a different string entry.
            dataLogin = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataLoginId);
            dataCredits = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.credits");
            // Without a credits resource there is no subscription and no initial UpdateInfo, so
            // the text fields keep whatever they had.
            if (dataCredits != null)
            {
                dataCredits.OnChangedItem += UpdateInfo;
                UpdateInfo();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (dataCredits != null)
                dataCredits.OnChangedItem -= UpdateInfo;
        }

        private void UpdateInfo()
        {
            // A missing login entry shows the literal "UNKNOWN".
            login.text = dataLogin == null ? "UNKNOWN" : dataLogin.Value;
            LevelInit();
            credits.text = dataCredits.Value.ToFormatNumberSimple();
        }

        /// <summary>
        /// Builds the result from the last digit backwards, inserting the separator before every
        /// completed group of three that is not at the front. Trace for "1234567": after the digits
        /// "567" it prepends a space, after "234" another, then "1", giving "1 234 567".
        /// </summary>
        private string GetMoneyFormat(string money, string separator = " ")
        {
            string result = "";
            for (int i = money.Length; i > 0; i--)
            {
                result = $"{money[i - 1]}" + result;
                if ((money.Length - i + 1) % 3 == 0 && i > 1) result = separator + result;
            }

            return result;
        }

        private void LevelInit()
        {
            var rankSystem = StaticType.RankSystem.Instance<IRankSystem>();
            var currentRank = rankSystem.Current;

            // Uses Percent from the current rank's Expa directly as the fill amount.
            expa.fillAmount = currentRank.Expa.Percent;
            level.text = currentRank.Name;
            rank.sprite = currentRank.IconSprite;
        }
    }
}
