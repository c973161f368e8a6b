/*
 * Shows the player's new level, the rewards for that level and a progress bar across the current
 * interval of gem-reward ranks. UpdateInfo binds to the rank passed as the first show parameter
 * and subscribes OnUpdateRank to its update event. It then redraws the progress and the rewards.
 * ExcludeRewardIntervals groups all ranks, sorted by level, into RewardsInterval objects keyed by
 * the Vector4 from GetLevels. GetCurrentInterval picks the interval that contains the current
 * level, and GetFillAmount turns it into a bar fill. The intervals are built on the first progress
 * update and reused afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections.Generic;

namespace CyreLor
{
    public class WindowLevelUpMergeGame : UI.Window
    {
        [SerializeField]
        private Button buttonExit;

        [Space]
        [SerializeField]
        private TextMeshProUGUI txtUserLevel;

        [SerializeField]
        private RectTransform cntAwardItems;
        
        [Space]
        [SerializeField]
        private Image imgExperienceProgress;

        [SerializeField]
        private TextMeshProUGUI txtStartLevel;

        [SerializeField]
        private TextMeshProUGUI txtFirstStepLevel;

        [SerializeField]
        private GameObject objGotText1;

        [SerializeField]
        private TextMeshProUGUI txtSecondStepLevel;

        [SerializeField]
        private GameObject objGotText2;

        [SerializeField]
        private TextMeshProUGUI txtThirdStepLevel;

        [SerializeField]
        private GameObject objGotText3;
        [SerializeField]
        private Image imgFirstStepLevel;
        [SerializeField]
        private Image imgSecondStepLevel;
        [SerializeField]
        private Image imgThirdStepLevel;

        private IRank rank;
        private ReferencePrices rewards;
        private int startLevel;

        private List<IUIItem> rewardItems;
        /// <summary>
        /// Built by ExcludeRewardIntervals; null means the intervals have not been built yet.
        /// </summary>
        private Dictionary<Vector4, RewardsInterval> rewardIntervals;

        protected override void AfterShow(params System.Object[] parameters)
        {
            base.AfterShow(parameters);

            UpdateInfo(parameters.Get<IRank>(0));
        }

        #region Service
        /// <summary>
        /// Unsubscribes from the previous rank only when a different one is passed. A null rank
        /// leaves the window unbound and skips all drawing. The rank must also be a ReferenceRank,
        /// because its Rewards are read through that cast.
        /// </summary>
        public void UpdateInfo(IRank newRank)
        {
            if (rank != newRank)
            {
                if (rank != null)
                {
                    rank.OnUpdate -= OnUpdateRank;
                }
            }

            rank = newRank;

            if (rank == null)
                return;

            rank.OnUpdate += OnUpdateRank;

            if (txtUserLevel != null)
                txtUserLevel.text = newRank.Level.ToString();

            rewards = ((ReferenceRank)rank).Rewards;

            // Progress is drawn before the reward items are rebuilt; both read the rank set above.
            OnUpdateRank();
            UpdateRewards();
        }

        /// <summary>
        /// Walks the ranks in ascending level order, and the level 1 rank opens the first interval.
        /// Any other rank is considered once for each gems reward it carries. When FillRank on the
        /// open interval returns false, that interval is stored under its GetLevels key and a new
        /// interval is opened with this rank. Ranks without rewards, or without a gems reward, are
        /// skipped. After the loop, the still-open interval is stored if it has a start rank.
        /// </summary>
        private void ExcludeRewardIntervals()
        {
            RewardsInterval rewardInverval = null;

            var items = ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks).Items.Convert<ReferenceRank>();

            // Sorting by level makes each interval receive its ranks in ascending order.
            items.Sort((p1, p2) => p1.Level.CompareTo(p2.Level));

            foreach (var item in items)
            {
                if (item.Level == 1) // initializing first rank
                {
                    if (rewardInverval == null)
                        rewardInverval = new RewardsInterval { };

                    rewardInverval.FillRank(item);
                    continue;
                }
                
                if (item.Rewards == null)
                    continue;

                foreach (ReferencePrice price in item.Rewards.Items)
                {
                    if (price.ResourceType != ReferenceType.Resources || price.ResourceId != "resources.gems")
                        continue;

                    if (rewardInverval == null)
                        rewardInverval = new RewardsInterval { };

                    if (!rewardInverval.FillRank(item))
                    {
                        if (rewardIntervals == null)
                            rewardIntervals = new Dictionary<Vector4, RewardsInterval>();

                        // Dictionary.Add throws if two intervals produce the same GetLevels key.
                        rewardIntervals.Add(rewardInverval.GetLevels(), rewardInverval);

                        rewardInverval = new RewardsInterval { };

                        rewardInverval.FillRank(item);
                    }
                }
            }

            if (rewardInverval.startRank != null)
            {
                if (rewardIntervals == null)
                    rewardIntervals = new Dictionary<Vector4, RewardsInterval>();

                rewardIntervals.Add(rewardInverval.GetLevels(), rewardInverval);
            }
        }

        /// <summary>
        /// For each key, the last level is the last non-zero component, checked in the order w, z,
        /// y, x, so (1, 5, 10, 0) covers levels 1 to 10. The first key whose range contains the
        /// current level wins. If none does, the interval of the last key visited is returned. The
        /// result is null only when there are no keys or the last key visited is all zeros.
        /// </summary>
        private RewardsInterval GetCurrentInterval(IRank current)
        {
            float last_level = 0f;
            Vector4 last_key = Vector4.zero;
            foreach (var level in rewardIntervals.Keys)
            {
                last_level =
                (level.w == 0f) ? (
                                        (level.z == 0f) ? (
                                                            (level.y == 0f) ? level.x : level.y
                                                            ) : level.z
                                    ) : level.w;
                last_key = level;

                if (current.Level < level.x || current.Level > last_level)
                {
                    continue;
                }

                return rewardIntervals[level];
            }

            return last_key == Vector4.zero ? null : rewardIntervals[last_key];
        }

        /// <summary>
        /// Adds one clamped fraction for each existing step and averages over the number of steps.
        /// Example: start 1, steps 5, 10 and 15, level 7 gives (7-1)/(5-1)=1.5 clamped to 1, then
        /// (7-5)/(10-5)=0.4, then (7-10)/(15-10)=-0.6 clamped to 0, so 1.4/3 ≈ 0.47. With no first
        /// step the bar is full. With only a first step, its fraction is returned as is; with two
        /// steps, the sum is halved. A null interval gives 0.
        /// </summary>
        private float GetFillAmount(RewardsInterval interval, IRank current)
        {
            float amount = 0f;

            if(interval != null)
            {
                if(interval.firstStepRank != null)
                {
                    var value = GetIntervalPercent(interval.startRank.Level, current.Level, interval.firstStepRank.Level);
                    amount += NormalizeValue(value);
                }
                else
                {
                    return 1f;
                }

                if (interval.secondStepRank != null)
                {
                    var value = GetIntervalPercent(interval.firstStepRank.Level, current.Level, interval.secondStepRank.Level);
                    amount += NormalizeValue(value);
                }
                else
                {
                    return amount;
                }

                if (interval.thirdStepRank != null)
                {
                    var value = GetIntervalPercent(interval.secondStepRank.Level, current.Level, interval.thirdStepRank.Level);
                    amount += NormalizeValue(value);
                }
                else
                {
                    return amount / 2;
                }

                return amount / 3;
            }

            return 0f;
        }

        /// <summary>
        /// Fraction of the way from begin to end. The result can fall outside 0 to 1, which the
        /// callers clamp.
        /// </summary>
        private float GetIntervalPercent(float begin_lv, float cur_lv, float end_lv)
        {
            return (cur_lv - begin_lv) / (end_lv - begin_lv);
        }

        /// <summary>
        /// Does nothing if the progress image isn't assigned. Each step label's parent object is
        /// shown only when that step exists. The step's "got" marker turns on once the current
        /// level reaches that step's level, and the bar fill is clamped again at the end.
        /// </summary>
        private void UpdateProgressImage(IRank current)
        {
            if (imgExperienceProgress != null)
            {
                if (rewardIntervals == null)
                    ExcludeRewardIntervals();

                var currentInterval = GetCurrentInterval(current);

                if (currentInterval != null)
                {
                    if(txtStartLevel != null && currentInterval.startRank != null)
                    {
                        // Each label is the translated "c_lv" key followed by the level number.
                        txtStartLevel.text = $"{"c_lv".Translate()} {currentInterval.startRank.Level}";
                    }
                    if(txtFirstStepLevel != null && currentInterval.firstStepRank != null)
                    {
                        txtFirstStepLevel.gameObject.transform.parent.gameObject.SetActive(true);
                        txtFirstStepLevel.text = $"{"c_lv".Translate()} {currentInterval.firstStepRank.Level}";

                        if (objGotText1 != null)
                        {
                            objGotText1.SetActive(current.Level >= currentInterval.firstStepRank.Level);
                        }
                    }else
                    {
                        txtFirstStepLevel.gameObject.transform.parent.gameObject.SetActive(false);
                    }
                    if (txtSecondStepLevel != null && currentInterval.secondStepRank != null)
                    {
                        txtSecondStepLevel.gameObject.transform.parent.gameObject.SetActive(true);
                        txtSecondStepLevel.text = $"{"c_lv".Translate()} {currentInterval.secondStepRank.Level}";

                        if (objGotText2 != null)
                        {
                            objGotText2.SetActive(current.Level >= currentInterval.secondStepRank.Level);
                        }
                    }
                    else
                    {
                        txtSecondStepLevel.gameObject.transform.parent.gameObject.SetActive(false);
                    }
                    if (txtThirdStepLevel != null && currentInterval.thirdStepRank != null)
                    {
                        txtThirdStepLevel.gameObject.transform.parent.gameObject.SetActive(true);
                        txtThirdStepLevel.text = $"{"c_lv".Translate()} {currentInterval.thirdStepRank.Level}";

                        if (objGotText3 != null)
                        {
                            objGotText3.SetActive(current.Level >= currentInterval.thirdStepRank.Level);
                        }
                    }
                    else
                    {
                        txtThirdStepLevel.gameObject.transform.parent.gameObject.SetActive(false);
                    }

                    imgExperienceProgress.fillAmount = NormalizeValue(GetFillAmount(currentInterval, current));
                }
            }
        }

        /// <summary>
        /// Clamps to the 0 to 1 range that Image.fillAmount uses.
        /// </summary>
        private float NormalizeValue(float value)
        {
            if (value > 1f)
                return 1f;

            if (value < 0f)
                return 0f;

            return value;
        }

        /// <summary>
        /// Does nothing while rewards is null. Otherwise it clears the previous reward views and
        /// creates one view for each reward of the resources, slots or spawns type; other reward
        /// types are not shown.
        /// </summary>
        private void UpdateRewards()
        {
            if (rewards != null)
            {
                if (rewardItems != null)
                {
                    foreach (var item in rewardItems)
                    {
                        item.DestroySelf();
                    }
                    rewardItems.Clear();
                }
                else
                {
                    rewardItems = new List<IUIItem>();
                }
                UnityEngine.Debug.LogErrorFormat("Level rewards: {0}", rewards.Items.Count);
                foreach (ReferencePrice item in rewards.Items)
                {
                    if (item.ResourceType == ReferenceType.Resources || item.ResourceType == ReferenceType.Slots || item.ResourceType == ReferenceType.Spawns)
                        rewardItems.Add(CreateRewardItem(item));
                }
            }
        }

        private IUIItem CreateRewardItem(ReferencePrice reward)
        {
            return UIItemType.ItemLevelUpAward.Create(cntAwardItems, reward);
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs on the rank's update event and on each UpdateInfo, and redraws only the progress
        /// part, not the reward items.
        /// </summary>
        private void OnUpdateRank()
        {
            UpdateProgressImage(rank);
        }
        #endregion

        #region Reactions
        #endregion

        #region Main
        protected override void Start()
        {
            base.Start();
        }

        

        /// <summary>
        /// Drops the rank subscription so the rank no longer calls into a destroyed window.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (rank != null)
            {
                rank.OnUpdate -= OnUpdateRank;
            }
        }
        #endregion
    }
}
