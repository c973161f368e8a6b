// Stand-in for Unity Ads (UnityEngine.Advertisements, the legacy 3.x API) in its test mode: supported, initialized by
// Initialize, every placement ready once initialized, and a shown ad completes (ShowResult.Finished) on a following
// frame. Each shown placement is recorded in StandInAds.Shown for tests. Nothing is fetched and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public enum PlacementState
	{
		Ready,
		NotAvailable
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			isInitialized = true;
		}

		public static bool IsReady() => isInitialized;

		public static bool IsReady(string placementId) => isInitialized;

		public static PlacementState GetPlacementState(string placementId) => isInitialized ? PlacementState.Ready : PlacementState.NotAvailable;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Action<ShowResult> callback = showOptions?.resultCallback;
			if (!IsReady(placementId))
			{
				Debug.LogError("Advertisement: '" + placementId + "' is not ready");
				ServiceLoop.Later(() => callback?.Invoke(ShowResult.Failed));
				return;
			}
			StandInAds.Shown.Add(placementId);
			ServiceLoop.Later(() => callback?.Invoke(ShowResult.Finished));
		}
	}

	/// <summary>What the stand-in ad service did, for tests.</summary>
	public static class StandInAds
	{
		/// <summary>Every placement shown, in order (tests clear it).</summary>
		public static readonly List<string> Shown = new List<string>();
	}
}
