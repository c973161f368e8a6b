/*
 * Shows the end-of-round results. AfterShow receives the list of player crowds, and UpdateTop
 * rebuilds one rating row per crowd. It remembers the locally controlled crowd and plays the win
 * sound when that crowd has Position 1, otherwise the lose sound. The single reward button closes
 * the window and may then show an ad. The double reward button requests a payout with a callback
 * that closes only on success, and shows a warning otherwise. Close requests the hangar and pays
 * the local crowd's reward.
 */
using CyreLor.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowResult : Window
    {
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        private Int32 winSound = -1;
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI, SoundMixer.Effect)]
        private Int32 loseSound = -1;

        [SerializeField]
        private RectTransform playersTopPlacer;

        [SerializeField]
        private Button buttonDoubleReward;
        [SerializeField]
        private Button buttonSingleReward;

        [SerializeField]
        private TextMeshProUGUI rewardAmountText;
        [SerializeField]
        private Image rewardIcon;

        [SerializeField]
        private TextMeshProUGUI getRewardText;

        [SerializeField]
        [Space]
        private String dataResourceCloseCounterId = "resources.resultCloseCount";

        [SerializeField]
        private String dataPurchaseRemoveAdsId = "zalrarel.citygangs.removeads";

        [SerializeField]
        private ReferencePriceAds priceShopCloseAds;

        private List<PlayerCrowd> players;
        private List<ItemTopRating> members;

        private PlayerCrowd ourPlayer;

        private DataLong dataWins;
        private DataLong dataWinsContinuous;
        private DataLong dataWinsDaily;


        #region Window

        protected override void Awake()
        {
            base.Awake();

            buttonSingleReward.onClick.AddListener(OnTweenSingleReward);
            buttonDoubleReward.onClick.AddListener(OnTweenDoubleReward);

            if (getRewardText)
            {
                getRewardText.text = "c_get_extra_reward_caption".Translate();
            }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            // Messages are ignored while the window is on screen, so base handling applies only
            // while it is hidden.
            if (onScreen) return;

            base.Reaction(message, parameters);
        }

        private void OnTweenSingleReward()
        {
            buttonSingleReward.transform.TweenScale(OnSimpleAcceptResult, TweenMode.PingPong, 1);
        }

        private void OnTweenDoubleReward()
        {
            buttonDoubleReward.transform.TweenScale(OnDoubleRewardClick, TweenMode.PingPong, 1);
        }

        /// <summary>
        /// Callback of the double reward request; OnDoubleRewardClick also calls it with false when
        /// the request returns false.
        /// </summary>
        private void OnCompleteReward(Boolean result)
        {
            if (result)
            {
                Close(-1.0f);
            }
            else
            {
                ShowMessageUnabailable();
            }
        }

        private void ShowMessageUnabailable()
        {
            Event(Message.ShowWarning, "warning_text_no_video".Translate(), 2);
        }

        public override void Close(float timeout = -1)
        {
            UI.Reaction(Message.ToHangar);

            // ourPlayer stays null when no crowd in the list is locally controlled, and then no
            // reward is paid.
            if (ourPlayer != null)
            {
                ourPlayer.Reward.Get(Payer);
            }

            base.Close(timeout);
        }
        #endregion

        private void OnDoubleRewardClick()
        {
            if(!ourPlayer.Reward.Get(Payer, true, OnCompleteReward))
            {
                OnCompleteReward(false);
            }
        }

        public void OnSimpleAcceptResult()
        {
            // The window closes first, and the ad check runs afterwards.
            Close(-1.0f);

            ShowADS();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            this.players = parameters.Get<List<PlayerCrowd>>(0);

            UpdateTop();
        }

        private void ShowADS()
        {
            // No ad is considered during the first 30 seconds of play time.
            if (Time.time <= 30.0f) 
                return;

            DataResource counter = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, dataResourceCloseCounterId);

            counter.Increment(1);

            // Only every fifth counted close goes on: counter values 5, 10 and 15 reach the
            // purchase check, while 6 or 7 return here.
            if (counter.Value % 5 != 0)
                return;
            // A remove-ads purchase with Count above 0 stops the ad.
            if (ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId).Count > 0)
                return;

            priceShopCloseAds.Pay(Payer, OnPayAds);
        }

        private void OnPayAds(Boolean result)
        {
            // The ad-free page is requested whatever result the payment reports.
            StaticType.UI.Reaction(Message.RequestPage, Page.GetADSFree);
        }

        private void UpdateTop()
        {
            // Rows from a previous show are destroyed before new ones are created, so a reopened
            // window lists each crowd once.
            if (members == null)
            {
                members = new List<ItemTopRating>();
            }
            else
            {
                foreach (var item in members)
                {
                    item.DestroySelf();
                }

                members.Clear();
            }

            if (players != null)
            {
                for (int i = 0; i < players.Count; i++)
                {
                    PlayerCrowd unit = players[i];

                    if (unit.Controller.IsMine)
                    {
                        ourPlayer = unit;
                    }

                    // Each row gets the crowd and i + 1, so the first crowd in the list is passed
                    // 1.
                    members.Add(ExtensionMethods.Create<ItemTopRating>(UIItemType.ItemTopRating, playersTopPlacer, unit, i + 1));
                }

                // The sound depends on the crowd's Position, not on its index in the list.
                if (ourPlayer != null)
                {
                    if(ourPlayer.Position == 1)
                    {
                        StaticType.Sounds.Instance<ISounds>().Play(winSound);
                    }
                    else
                    {
                        StaticType.Sounds.Instance<ISounds>().Play(loseSound);
                    }
                }
            }
        }
    }
}
