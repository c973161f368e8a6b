/*
 * Shows one quest as a list row: description, progress text and slider, reward view and a claim
 * button, all refreshed by UpdateItem. Initialize binds the row to a DataQuest passed as the first
 * parameter, subscribes UpdateItem to its change event and wires the claim button. OnEnable and
 * OnDestroy keep the display and the subscription in step with the object's lifetime. A click
 * plays a scale tween and only then runs OnClaimClick, which collects the quest, plays a sound,
 * asks the UI for the congratulation page and refreshes the row.
 */
namespace CyreLor.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemQuestMergeGames : UIBase, IUIItem
    {
        [SoundMixerSelector(SoundMixer.UI)]
        [SerializeField] private int soundClaim = 7; // NO HIDE
        [SerializeField] private TextMeshProUGUI txtDescription;
        [SerializeField] private TextMeshProUGUI txtProgress;
        [SerializeField] private Slider sliderProgress;
        [Space, SerializeField] private RectTransform rewardPricePlacer;
        [SerializeField] private Button btnClaim;
        [SerializeField] private TextMeshProUGUI btnClaimText; // NO HIDE

        // PRIVATE
        private long id = -1;
        private DataQuest quest;
        private ReferenceQuestGrade curGrade;
        private ItemPriceViewMergeGames priceViewVerticalItem;

        // PROPERTIES
        public int ID { get { return (int)id; } set { id = value; } }
        public UIItemType ItemType { get { return UIItemType.ItemQuestView; } }

        // FUNCTIONS
        public void DestroySelf() => Destroy(gameObject);

        /// <summary>
        /// Until this runs, quest is null and UpdateItem does nothing, including when OnEnable
        /// calls it.
        /// </summary>
        public void Initialize(object[] parameters)
        {
            btnClaimText.text = "c_claim".Translate(); // NO HIDE

            quest = parameters.Get<DataQuest>(0);
            quest.OnChangedItem += UpdateItem;

            btnClaim.onClick.AddListener(TweenClaimButton);

            UpdateItem();
        }

        private void OnEnable()
        {
            UpdateItem();
        }

        private void TweenClaimButton() => btnClaim.transform.TweenScale(OnClaimClick, TweenMode.PingPong);

        private void OnClaimClick()
        {
            // The reward is read before Collect, so the congratulation page gets the reward of the
            // grade the player claimed. UpdateItem below re-reads CurrentGrade afterwards.
            var reward = curGrade.Reward;
            if (quest.Collect(Payer))
            {
                Instance<ISounds>(StaticType.Sounds).Play(soundClaim);
                Reaction(StaticType.UI, Message.SetPage, Page.CongratulatePrice, Page.Quests, reward);
                UpdateItem();
            }
        }

        private void OnDestroy()
        {
            if (quest != null)
                quest.OnChangedItem -= UpdateItem;
        }

        public void UpdateItem()
        {
            if (quest == null) return;

            curGrade = quest.CurrentGrade;

            // update description.
            if (txtDescription != null)
                txtDescription.text = quest.Reference.Name.Translate();

            // update progress
            double p = curGrade.Amount;
            double n = quest.Amount;
            if (txtProgress != null)
            {
                // For lower-is-better quests the raw amount is shown; otherwise it is capped at
                // the target. For example, target 10 and amount 13 give "10/10" normally but
                // "13/10" when LowerBetter is set.
                var progress = (quest.Reference.LowerBetter ? n.ToString() : System.Math.Min(n, p).ToString()) + "/" + p.ToString();
                txtProgress.text = progress;
            }

            // update progress slider
            if (sliderProgress != null)
            {
                var fill = n / p;
                // Clamps the ratio to 0..1. With a target of 0, a positive amount divides to
                // infinity and ends up as 1.
                sliderProgress.value = (float)(fill > 1.0 ? 1.0 : (fill < 0.0) ? 0 : fill);
            }

            // update reward
            if (priceViewVerticalItem == null)
                priceViewVerticalItem = UIItemType.ItemPriceQuestView.Create<ItemPriceViewMergeGames>(rewardPricePlacer, curGrade.Reward);
            else
                priceViewVerticalItem.UpdateItem(curGrade.Reward);

            // Change button mode
            btnClaim.gameObject.SetActive(quest.State == QuestState.Completed);
            // The slider is shown only while the claim button is hidden, so the two never appear
            // together.
            sliderProgress.gameObject.SetActive(!btnClaim.gameObject.activeSelf);

            // Hides the whole row once the reward has been collected.
            gameObject.SetActive(quest.State != QuestState.Collected);
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}
