/*
 * Runs a roulette window with a wheel of reward slots, an ad button, a gem-price button, a
 * countdown text and an ad counter. Either button plays a scale tween and then tries to buy a
 * spin. A successful buy starts the Spin coroutine, which turns the wheel, pays the chosen reward
 * and requests the congratulation page. While a spin is running, the spin field blocks further
 * spins and any Show call.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CyreLor
{
    public class WindowRoulette : UI.Window
    {
        [SerializeField] private string rouletteId = "roulettes.main";

        [SerializeField] private Button buttonExit;
        
        [SerializeField] private Button adsButton;
        [SerializeField] private RectTransform priceAdsPlacement;
        [SerializeField] private Button priceButton;
        [SerializeField] private RectTransform pricePlacement;
        
        [SerializeField] private RectTransform[] rewardPlaces;
        [SerializeField] private RectTransform rewardsRoot;
        [SerializeField] private float rotationSpeed = 30f;
        [SerializeField] private float acceleration = 10f;
        [SerializeField] private TextMeshProUGUI textTimer;
        [SerializeField] private TextMeshProUGUI textCount;

        private Dictionary<IPrice, RectTransform> rewards;
        private List<IUIItem> prices;
        private DataRoulette dataRoulette;
        private Coroutine spin; 

        protected override void Awake()
        {
            base.Awake();
            adsButton.onClick.AddListener(OnAdsButtonClick);
            priceButton.onClick.AddListener(OnPriceButtonClick);
        }

        protected override void Start()
        {
            base.Start();
            // The roulette data is loaded once in Start and kept for the window's lifetime.
            // UpdateTimer is also run whenever that data item changes.
            dataRoulette = GetData<DataRoulette>(ReferenceType.Roulettes,  rouletteId);
            dataRoulette.OnChangedItem += UpdateTimer;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateInfo();
            // Starts a loop that refreshes the timer and counter once a second while the coroutine
            // runs.
            StartCoroutine(Timer());
        }

        private IEnumerator Timer()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                UpdateTimer();
            }
        }
        
        private void UpdateTimer()
        {
            // The counter drives the display. At 0 the countdown text appears and the ad button is
            // disabled. At 1 or more the button is enabled, and the count reads, for example,
            // "2/5" when MaxADS is 5.
            var counter = dataRoulette.GetCount(Payer);

            textTimer.gameObject.SetActive(counter == 0);
            textTimer.text = dataRoulette.Reference.Requirement.Text(Payer);
            textCount.text = counter + "/" + dataRoulette.Reference.MaxADS;

            adsButton.interactable = counter >= 1;
        }

        private void UpdateInfo()
        {
            // Price views are destroyed and rebuilt on every show, so they reflect the current
            // reference prices.
            if (prices != null) 
            {
                foreach (var price in prices)
                    price.DestroySelf();
                    
                prices.Clear();
            }
            else 
                prices = new List<IUIItem>();

            prices.Add(UIItemType.ItemPriceView.Create(priceAdsPlacement, dataRoulette.Reference.AdsPrice));
            prices.Add(UIItemType.ItemPriceViewGem.Create(pricePlacement, dataRoulette.Reference.Price));

            UpdateTimer();
            
            // Reward slots are filled only once: the i-th reward goes into rewardPlaces[i], so
            // rewardPlaces needs at least as many entries as there are rewards. The dictionary
            // maps each reward to its slot for Spin; a repeated reward keeps only its last slot.
            if (rewards == null)
            {
                rewards = new Dictionary<IPrice, RectTransform>();
                int i = 0;
                
                Debug.LogErrorFormat("Roulette rewards: {0}", dataRoulette.Reference.Rewards.Rewards);
                
                foreach (var reward in dataRoulette.Reference.Rewards.Rewards)
                {
                    var place = rewardPlaces[i];
                    
                    UIItemType.ItemSpin.Create(rewardPlaces[i],reward);

                    rewards[reward] = place;
                    i++;
                }
            }
        }

        private void OnAdsButtonClick() => 
            adsButton.transform.TweenScale(AfterTweenADS, TweenMode.PingPong);

        private void OnPriceButtonClick() =>
            priceButton.transform.TweenScale(AfterTweenPrice, TweenMode.PingPong);

        private void AfterTweenADS()
        {
            if (spin != null)
                return;
            
            // Buy is called with the ad flag and a callback. A false return means the ad could not
            // start, so a warning is shown instead.
            if (!dataRoulette.Buy(Payer, true, AfterADS))
            {
                Debug.LogErrorFormat("Can't ads bonus: {0}", dataRoulette.Reference.AdsPrice.PlacementId);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }
        }

        /// <summary>
        /// The wheel spins only when the ad callback reports success.
        /// </summary>
        private void AfterADS(bool result)
        {
            if (result)
                spin = StartCoroutine(Spin());
        }
        
        private void AfterTweenPrice()
        {
            if (spin != null)
                return;
            
            // A failed gem purchase sends the player to the gem shop page instead of spinning.
            if (!dataRoulette.Buy(Payer))
            {
                Debug.LogErrorFormat("Can't buy bonus: {0}", dataRoulette.Id);
                
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GemShop);
                return;
            }
            
            spin = StartCoroutine(Spin());
        }
        
        /// <summary>
        /// Show requests, including hides, are ignored while a spin runs, so the window stays open
        /// until the reward is paid.
        /// </summary>
        public override void Show(bool show, params object[] parameters)
        {
            if (spin == null)
                base.Show(show, parameters);
        }
        
        private IEnumerator Spin()
        {
            // The local speed starts at 0 and grows by acceleration per second until it reaches
            // the serialized rotationSpeed. With the defaults of 10 and 30 this takes about 3
            // seconds. The wheel then keeps that speed for a random 2 to 3 seconds.
            var time = Random.Range(2f, 3f);
            var eulerAngles = rewardsRoot.eulerAngles;
            float rotationSpeed = 0;
            
            while (rotationSpeed < this.rotationSpeed)
            {
                yield return null;
                rotationSpeed += Time.deltaTime * acceleration;
                eulerAngles.z += rotationSpeed * Time.deltaTime;
                rewardsRoot.eulerAngles = eulerAngles;
            }
            
            while (time > 0)
            {
                yield return null;
                time -= Time.deltaTime;
                eulerAngles.z += rotationSpeed * Time.deltaTime;
                rewardsRoot.eulerAngles = eulerAngles;
            }
            
            // The reward is picked only after the timed phases end, and its slot becomes the
            // stopping target.
            var reward = dataRoulette.Reference.Rewards.GetOne();
            var target = rewards[reward];
            
            // Unity reports Euler angles from 0 to 360, so this loop keeps turning until the
            // target slot's world z angle is between 0 and 10 degrees.
            while (Mathf.Abs(target.eulerAngles.z) > 10f)
            {
                yield return null;
                eulerAngles.z += rotationSpeed * Time.deltaTime;
                rewardsRoot.eulerAngles = eulerAngles;
            }

            // Setting the root to the negative of the slot's local angle lines the chosen slot up
            // exactly at zero.
            rewardsRoot.eulerAngles = -target.localEulerAngles;
            reward.Pay(Payer);
            // spin is cleared before the page request so the blocked Show override lets show calls
            // through again.
            spin = null;
            
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.CongratulationRoulette, Page.Roulette, reward);
        }
    }
}
