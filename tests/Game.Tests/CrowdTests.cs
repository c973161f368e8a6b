/*
 * Drives the crowd scene from the first run to the hangar and through rounds, checking skins,
 * purchases, ads, round timers, rankings, kills, rewards, daily streaks and saved settings.
 * ToHangar seeds Unity's random generator and clears the first-run windows. Steer and Reach move
 * the player's leader, and Players and Me locate the crowds by their PlayerCrowd components.
 * StandInStore and StandInAds decide purchase results and record shown ads. The constructor clears
 * the store's static controller, and the daily test edits the saved profile file between Boot
 * calls.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CyreLor;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	public class CrowdTests : Start
	{
		/// <summary>The store is set up once a process (a static of InAppListener): each test's game sets it up anew.</summary>
		public CrowdTests()
		{
			// Sets the private static storeController to null by reflection; xUnit creates a new
			// instance for each test, so this runs before each one.
			typeof(CyreLor.Purchasing.InAppListener).GetField("storeController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}

		static long Long(string id) => ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, id).Value;

		/// <summary>
		/// The null-conditional makes a missing path give null rather than throw.
		/// </summary>
		static string Text(string path) => UIInteraction.FindByPath(path)?.GetComponent<TMPro.TextMeshProUGUI>().text;

		static bool Shows(string window) => UIInteraction.FindByPath(window) != null;

		static PlayerCrowd[] Players => UnityEngine.Object.FindObjectsOfType<PlayerCrowd>();

		/// <summary>
		/// The player's crowd is the first whose controller IsMine; First throws if there is none.
		/// </summary>
		static PlayerCrowd Me => Players.First(p => p.Controller.IsMine);

		/// <summary>First run: privacy agreed, the first skins' congratulations closed, the hangar shown.</summary>
		static void ToHangar(int seed = 1)
		{
			// Seeding before Boot gives each test the same random sequence for the same seed;
			// tests pass different seeds.
			UnityEngine.Random.InitState(seed);
			Boot("crowd");
			// The first-run sequence: agree to the policy, then close the skin-unlocked window
			// twice.
			foreach (string command in new[] { "wait 1", "click Agree", "wait 1", "click WindowSkinUnlocked/OK", "wait 1", "click WindowSkinUnlocked/OK", "wait 1" })
				Run(command);
		}

		/// <summary>The axes that move the leader toward a point (they turn with the camera).</summary>
		static void Steer(Vector3 point)
		{
			Vector3 direction = point - Me.transform.position;
			direction.y = 0;
			// Flattened, normalized, then turned by minus the camera yaw so the axes are relative
			// to the camera. Example: yaw 90 and a target along +x give (0, 0, 1), so Horizontal 0
			// and Vertical 1.
			direction = Quaternion.Euler(0, -StaticType.MainCamera.Instance<IMainCamera>().Transform.eulerAngles.y, 0) * direction.normalized;
			// InvariantCulture keeps a dot as the decimal separator in the command text, whatever
			// the machine's locale.
			Run("axis Horizontal " + direction.x.ToString(CultureInfo.InvariantCulture));
			Run("axis Vertical " + direction.z.ToString(CultureInfo.InvariantCulture));
		}

		[Fact]
		public void The_hangar_shows_the_current_skins_crowd_and_a_chosen_skin_becomes_current()
		{
			ToHangar();

			Assert.Equal(1 + 5, UnityEngine.Object.FindObjectsOfType<ColliderInfo>().Count(u => u.name == "units.blue"));
			Run("click Skins");
			Run("click ItemSkin(Clone)#2");
			Assert.Equal("Grey", Text("WindowSkins/Name"));
			Run("click Selected/Select");

			Assert.Equal("units.neutral", ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units).Current.ReferenceId);
			// After Select, the current unit reference changes and the crowd shown carries the new
			// skin's name.
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<ColliderInfo>().Count(u => u.name == "units.neutral"));
		}

		[Fact]
		public void A_locked_skins_purchase_is_answered_unpaid_and_a_paid_one_unlocks_it()
		{
			ToHangar();
			Run("click Skins");
			Run("click ItemSkin(Clone)#3");
			Assert.Equal("0.99 USD", Text("Unlock/Buy/Cost"));

			Run("click Unlock/Buy");
			Run("wait 1");
			DataUnitCrowd gold = ExtensionsBase.GetData<DataUnitCrowd>(ReferenceType.Units, "units.gold");
			// The first purchase is answered unpaid, and gold stays unavailable.
			Assert.False(gold.Available(StaticType.ProfileCommon.Instance<IPayer>()));

			// Makes the next purchase paid; the unlock window is checked only after the skins
			// window is closed.
			StandInStore.PayNextPurchase();
			Run("click Unlock/Buy");
			Run("wait 1");
			Run("click WindowSkins/Back");
			Run("wait 1");
			Assert.Equal("Gold", Text("WindowSkinUnlocked/Name"));
		}

		[Fact]
		public void A_round_counts_down_while_bots_move_and_the_crowd_picks_up_a_gift_and_recruits()
		{
			ToHangar(3);
			Run("click Play");
			Run("wait 1");
			Assert.Equal("01:59", Text("WindowBattle/Timer/Text"));
			var top = UnityEngine.Object.FindObjectsOfType<CyreLor.UI.ItemTopPlayer>().Select(r => r.transform).OrderBy(r => r.GetSiblingIndex());
			// The top rows show the three largest player counts in descending order, compared as
			// text.
			Assert.Equal(Players.Select(p => p.Count.ToString()).OrderByDescending(int.Parse).Take(3), top.Select(r => r.Find("Count").GetComponent<TMPro.TextMeshProUGUI>().text));
			Assert.Equal(Players.Length, UnityEngine.Object.FindObjectsOfType<CyreLor.UI.ItemContextPlayer>().Length);
			Assert.Equal(Me.Count.ToString(), Text("Context/" + Me.name + "/Points/Count"));
			// Kept to check later that this bot has moved during the round.
			Vector3 bot = Players.First(p => p.name == "bot_1").transform.position;

			UnitGift gift = UnityEngine.Object.FindObjectsOfType<UnitGift>().OrderBy(g => (g.transform.position - Me.transform.position).magnitude).First();
			// At most 50 steps of 0.2 seconds toward the nearest gift, ending once it is
			// deactivated.
			for (int i = 0; i < 50 && gift.gameObject.activeSelf; i++)
			{
				Steer(gift.transform.position);
				Run("wait 0.2");
			}
			Assert.True(Long("longs.gifts") > 0);
			Assert.Equal("Gifts: " + Long("longs.gifts"), Text("WindowTimeInformer/Text"));

			for (int i = 0; i < 50 && Long("longs.recruits") == 5; i++)
			{
				// A free unit has an AI with no owner that is not a main unit; the nearest one is
				// steered to.
				Steer(UnityEngine.Object.FindObjectsOfType<ColliderInfo>().Where(u => u.AI != null && u.AI.Owner == null && !u.AI.Main)
					.OrderBy(u => (u.transform.position - Me.transform.position).magnitude).First().transform.position);
				Run("wait 0.2");
			}
			Assert.True(Long("longs.recruits") > 5);
			Assert.NotEqual(bot, Players.First(p => p.name == "bot_1").transform.position);

			for (int i = 0; i < 150 && Text("WindowTimeInformer/Text") != "60\nsec"; i++)
				Run("wait 0.5");
			// The loop waits for "60\nsec", and the run time is then expected to be between 60 and
			// 70 seconds.
			Assert.InRange(Time.time, 60, 70);
		}

		[Fact]
		public void The_round_ends_ranked_the_ad_doubles_the_reward_and_the_rank_rises_with_its_window()
		{
			ToHangar(2);
			Run("click Play");
			Run("wait 1");
			// The axis stays held for the whole round while the loop waits for "1\nsec".
			Run("axis Vertical 1");
			for (int i = 0; i < 250 && Text("WindowTimeInformer/Text") != "1\nsec"; i++)
				Run("wait 0.5");
			Assert.Equal("1\nsec", Text("WindowTimeInformer/Text"));
			Run("wait 1");

			var rows = UnityEngine.Object.FindObjectsOfType<CyreLor.UI.ItemTopRating>().Select(r => r.transform).OrderBy(r => r.GetSiblingIndex()).ToList();
			Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(r => r.Find("Place").GetComponent<TMPro.TextMeshProUGUI>().text));
			var counts = rows.Select(r => int.Parse(r.Find("Count").GetComponent<TMPro.TextMeshProUGUI>().text)).ToList();
			// The result rows are numbered 1 to 4, and their counts must already be in descending
			// order.
			Assert.Equal(counts.OrderByDescending(c => c), counts);
			double reward = Me.Reward.GetAmount(StaticType.ProfileCommon.Instance<IPayer>());
			Assert.InRange(reward, 50, 80);

			StandInAds.Shown.Clear();
			Run("click Double");
			Run("wait 1");
			Assert.Equal(new[] { "rewardedVideo" }, StandInAds.Shown);
			// One rewarded video is shown, and experience becomes twice the round's reward.
			Assert.Equal(2 * reward, ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience").Value);
			Assert.Equal("+2", Text("WindowRankUp/Reward"));
			Assert.Equal(2, StaticType.RankSystem.Instance<IRankSystem>().Current.Level);

			Run("click WindowRankUp/OK");
			Assert.True(Shows("WindowMainMenu"));
			Assert.Equal(1 + 5 + 2, UnityEngine.Object.FindObjectsOfType<ColliderInfo>().Length);
		}

		[Fact]
		public void A_crowd_that_runs_into_a_bigger_one_dies_and_its_window_shows_place_killer_and_reward()
		{
			ToHangar();
			Run("click Play");
			Run("wait 10");
			string[] bots = Players.Where(p => !p.Controller.IsMine).Select(p => p.Nick).ToArray();
			int alive = bots.Length;
			for (int i = 0; i < 300 && !Shows("WindowOwnKilled"); i++)
			{
				alive = Players.Count(p => !p.Controller.IsMine && !p.IsDead);
				// The count of living bots is taken before each step toward the biggest one, so
				// the place shown is that count plus 1.
				Steer(Players.Where(p => !p.Controller.IsMine && !p.IsDead).OrderByDescending(p => p.Count).First().transform.position);
				Run("wait 0.2");
			}

			Assert.Contains(Text("WindowOwnKilled/Killer"), bots);
			Assert.Equal((alive + 1).ToString(), Text("WindowOwnKilled/Place"));
			Assert.Equal("20", Text("WindowOwnKilled/Reward"));

			Run("click WindowOwnKilled/OK");
			Assert.True(Shows("WindowMainMenu"));
			Assert.Equal(20, ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience").Value);
			Assert.Equal(1 + 5, UnityEngine.Object.FindObjectsOfType<ColliderInfo>().Length);
		}

		/// <summary>The saved profile's last daily visit moved that many days back, then the game started again (and saved).</summary>
		static long DailyAfter(double days)
		{
			Engine.Reset();
			string file = Path.Combine(Application.persistentDataPath, "Profile", "Profile.json");
			JObject profile = JObject.Parse(File.ReadAllText(file));
			JToken time = profile["resources"]["items"].First(i => (string)i["referenceId"] == "resources.time.daily")["value"];
			// Days are turned into seconds with 24 * 60 * 60; for example 1.5 days moves the time
			// back 129600.
			time.Replace(ExtensionsBase.CurrentTime() - days * 24 * 60 * 60);
			File.WriteAllText(file, profile.ToString());
			Boot("crowd");
			// Waits eleven seconds before reading the streak.
			Run("wait 11");
			return Long("longs.daily");
		}

		[Fact]
		public void The_daily_streak_grows_after_a_days_gap_stays_within_a_day_and_restarts_after_more()
		{
			ToHangar();
			Run("wait 10");
			Assert.Equal(1, Long("longs.daily"));

			// Each call starts from the profile the previous one saved: 1.5 days give 2, 0.5 keeps
			// 2, 1.2 gives 3, and 3 days restart at 1.
			Assert.Equal(2, DailyAfter(1.5));
			Assert.Equal(2, DailyAfter(0.5));
			Assert.Equal(3, DailyAfter(1.2));
			Assert.Equal(1, DailyAfter(3));
		}

		[Fact]
		public void The_menu_shows_the_best_run_and_the_bonus_an_ad_pays_and_the_settings_keep_a_switch()
		{
			ToHangar();
			Assert.Equal("0", Text("WindowMainMenu/Best"));
			Assert.True(Shows("WindowMainMenu/NoAds"));
			Run("click Bonus/GetPeoples");
			Run("wait 1");
			Assert.Equal(3, Long("longs.peoples.bonus"));
			Assert.False(Shows("WindowMainMenu/Bonus"));
			// Taking the bonus adds 3 to longs.peoples.bonus, hides the bonus button and adds
			// units to the hangar crowd.
			Assert.Equal(1 + 5 + 3, UnityEngine.Object.FindObjectsOfType<ColliderInfo>().Length);

			Run("click WindowMainMenu/Settings");
			Assert.Equal("Version: 1.0", Text("WindowSettings/Version"));
			Assert.Equal("ID: 1", Text("WindowSettings/Id"));
			Assert.StartsWith("Player_", Text("WindowSettings/Nick"));
			Run("click WindowSettings/Vibration");
			Assert.Equal("Vibration off", Text("WindowSettings/Vibration/Label"));
			Run("click WindowSettings/RateUs");
			Run("click WindowRateUs/Five");
			Run("click WindowRateUs/OK");
			// OpenedUrls records the store page opened after the five-star rating.
			Assert.Contains("https://play.google.com/store/apps/details?id=com.example.crowd", Application.OpenedUrls);

			// The run gets ten seconds before Restart, and the vibration switch and rating flag
			// are then read back.
			Run("wait 10");
			Restart("crowd");
			Run("wait 1");
			Assert.False(ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, "bools.settings.vibration").Value);
			Assert.Equal("True", ExtensionsBase.GetData<DataString>(ReferenceType.Strings, "strings.rateUs").Value);
		}

		[Fact]
		public void Every_fifth_close_of_the_skins_after_half_a_minute_shows_an_ad_unless_no_ads_is_owned()
		{
			ToHangar();
			// Opens and closes the skins window the given number of times, then waits a second.
			void CloseSkins(int times)
			{
				for (int i = 0; i < times; i++)
				{
					Run("click WindowMainMenu/Skins");
					Run("click WindowSkins/Back");
				}
				Run("wait 1");
			}
			StandInAds.Shown.Clear();
			CloseSkins(5);
			// Within the first half minute, five closes show no ad.
			Assert.Empty(StandInAds.Shown);

			Run("wait 30");
			CloseSkins(5);
			// After the 30-second wait, five more closes show one video ad and the ad-free offer.
			Assert.Equal(new[] { "video" }, StandInAds.Shown);
			Assert.True(Shows("WindowGetADSFree"));

			StandInStore.PayNextPurchase();
			Run("click WindowGetADSFree/Buy");
			Run("wait 1");
			CloseSkins(5);
			// Once the ad-free purchase is paid, five further closes add no ad.
			Assert.Single(StandInAds.Shown);
		}

		/// <summary>The leader put where a unit is, then the physics frames that follow (the crowd reached it).</summary>
		static void Reach(Component unit)
		{
			// Moves the leader's transform directly onto the unit, then lets the following frames
			// run.
			Me.transform.position = unit.transform.position;
			Run("wait 0.25");
		}

		[Fact]
		public void A_bigger_crowd_steals_followers_but_kills_a_leader_only_once_it_stands_alone()
		{
			ToHangar();
			Run("click Play");
			Run("wait 1.5");
			// The smallest bot that still has followers, which must be smaller than the player's
			// crowd.
			PlayerCrowd bot = Players.Where(p => !p.Controller.IsMine && p.Count > 1).OrderBy(p => p.Count).First();
			Assert.True(bot.Count < Me.Count);
			string marker = "Context/" + bot.name;
			Assert.True(Shows(marker));

			Reach(bot);
			Assert.False(bot.IsDead);
			// Reaching a bot that still has followers neither kills it nor counts a kill.
			Assert.Equal(0, Long("longs.kills"));

			for (int i = 0; i < 40 && !bot.IsDead; i++)
				Reach(bot.Count > 1 ? UnityEngine.Object.FindObjectsOfType<ColliderInfo>().First(u => u.AI != null && u.AI.Owner == bot.Controller) : bot);
			Assert.True(Long("longs.steals") > 0);
			Assert.True(bot.IsDead);
			// The dead bot's context marker is removed, and the informer names it as killed.
			Assert.False(Shows(marker));
			Assert.Equal(1, Long("longs.kills"));
			Assert.Equal("You killed", Text("WindowInformer/Top"));
			Assert.Equal(bot.Nick, Text("WindowInformer/Bottom"));
		}
	}
}
