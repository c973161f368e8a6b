/*
 * Shows one Unity Ads placement and reports how it ended. Show passes HandleShowResult as the
 * result callback. When the ad closes, that callback logs the outcome and tells the OnAdsComplete
 * listener whether to reward the player. It then sends the placement and result to the analytics
 * service under two event names. The placement id comes from the inspector or from the
 * constructor.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;
using ExtensionsBase = CyreLor.ExtensionsBase;
using ShowOptions = UnityEngine.Advertisements.ShowOptions;

namespace CyreLor
{
    [Serializable]
    public class AdsPlacement
    {
        [SerializeField]
        string placementId;
        public Action<string, bool> OnAdsComplete { get; set; }
        public void Show()
        {
            ShowOptions options = new ShowOptions {
                 resultCallback = HandleShowResult
            };
            Advertisement.Show(placementId, options);
        }
        void HandleShowResult(ShowResult result)
        {
            switch (result )
            {
                case ShowResult.Finished:
                    Debug.Log(placementId + " Video completed - Offer a reward to the player");
                    break;
                case ShowResult.Skipped:
                    Debug.LogWarning(placementId + " Video was skipped - Do NOT reward the player");
                    break;
                case ShowResult.Failed:
                    Debug.LogError(placementId + " Video failed to show");
                    break;
            }
            // Only Finished counts as success; Skipped and Failed both pass false, so a listener
            // that rewards on true never rewards a skipped or failed video.
            OnAdsComplete?.Invoke(placementId, result == ShowResult.Finished);
            Dictionary<string, object> values = new Dictionary<string, object> ();
            string key = "video_ads_watch";
            values["placement"] = placementId;
            values["result"] = result;
            ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendEvent(key, values);
            ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendADS("ad_watched", values);
            
        }

        public AdsPlacement()
        {
        }

        public AdsPlacement(string placementId)
        {
            this.placementId = placementId;
        }
    }
}
