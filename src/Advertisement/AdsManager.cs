/*
 * Wraps Unity Ads for the game. Awake initializes the SDK once, using the Android or iOS game id
 * chosen by the running platform. AdAvailable reports whether a placement is ready, and ShowAds
 * plays one. Each placement id gets one AdsPlacement that is cached and reused. Its completion
 * callback is replaced on every ShowAds call, so it raises both the manager-wide OnAdsComplete and
 * that call's own callback with the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace CyreLor
{
	public class AdsManager : StaticBehaviour, IADS
	{
		[SerializeField] private bool debug = false;

		[SerializeField] private string iOSId = "";

		[SerializeField] private string androidId = "";

		private Dictionary<string, AdsPlacement> placements;

		public override StaticType StaticType
		{
			get
			{
				return CyreLor.StaticType.AdsManager;
			}
		}

		/// <summary>
		/// Raised for every ad shown through ShowAds, with the placement id and the result flag,
		/// before the per-call callback runs.
		/// </summary>
		public System.Action<string, bool> OnAdsComplete { get; set; }

		private Dictionary<string, AdsPlacement> Placements
		{
			get
			{
				if(placements == null)
				{
					placements = new Dictionary<string, AdsPlacement>();
				}
				return placements;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			Init();
		}

		public void Init()
		{
			// Skips initialization on platforms without ad support, and avoids a second Initialize
			// when the SDK is already up.
			if (Advertisement.isSupported)
			{
				if (!Advertisement.isInitialized)
				{
					Advertisement.Initialize(Application.platform == RuntimePlatform.Android ? androidId : iOSId);
				}
			}
		}

		public bool AdAvailable(string placementId)
		{
			var init = Advertisement.isInitialized;
			var isReady = Advertisement.IsReady();
			var isPlaced = Advertisement.IsReady(placementId);
			var state = Advertisement.GetPlacementState(placementId);

			if (debug)
			{
				Debug.LogWarningFormat("ADS - IsInitialized: {0};", init);
				Debug.LogWarningFormat("ADS - IsReady: {0};", Advertisement.IsReady());
				Debug.LogWarningFormat("ADS - IsReadyPlacement_{0}: {1}", placementId, isPlaced);
				Debug.LogWarningFormat("ADS - State: {0}", state);
			}

			// Only the placement state decides the answer; the other readiness values above only
			// feed the debug log.
			return state == PlacementState.Ready;
		}

		public void ShowAds(string placementId, System.Action<bool> action = null)
		{
			AdsPlacement placement = null;
			if(!Placements.TryGetValue(placementId, out placement))
			{
				placement = new AdsPlacement(placementId);
				Placements[placementId] = placement;
			}

			// This is reassigned on each call, so when the placement completes, only the latest
			// caller's action runs.
			placement.OnAdsComplete = (placeId, result) =>
			{
				if (OnAdsComplete != null)
				{
					OnAdsComplete(placeId, result);
				}
				if(action != null)
				{
					action(result);
				}
			};
			placement.Show();
		}
	}
}
