/*
 * Plays the merge game end to end through the Run command runner. Each test boots the game, often
 * from a profile file written beforehand, and then issues click, drag, type and wait commands. It
 * finally checks resources, saved data and shown texts. The board helpers Slot, Resource, Text,
 * Shown, ToBoard, Buy and Drag come from MergeTests by a static using. This class adds helpers for
 * reading settings bonuses, reading the saved profile, taking a rewarded-ad upgrade, claiming the
 * daily ad quest and moving saved times a day back. Tests cover boosts, bonuses, roulette, shop
 * purchases, the tutorial, quests, ads, ranks and the tournament.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using CyreLor;
using CyreLor.Purchasing;
using CyreLor.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;
using static Game.Tests.MergeTests;

namespace Game.Tests
{
	public class MergeExtrasTests : Start
	{
		/// <summary>
		/// ToBoard appends this profile fragment after its tutorials entry, which is why it starts
		/// with a comma. It marks the random bonuses feature as shown, so that feature is available
		/// from the start.
		/// </summary>
		const string FeatureShown = ", \"features\": {\"items\": [{\"referenceId\": \"features.randomBonuses\", \"show\": true}]}";

		/// <summary>InAppListener keeps the store in static fields (they last as long as the process); each test starts the game anew.</summary>
		public MergeExtrasTests()
		{
			// xUnit builds a new instance for every test, so this runs before each one. The names
			// must match InAppListener's private static fields exactly: otherwise GetField returns
			// null and SetValue throws.
			foreach (string field in new[] { "storeController", "storeExtensionProvider" })
				typeof(InAppListener).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		static T Data<T>(ReferenceType type, string id) where T : Data => ExtensionsBase.GetData<T>(type, id);

		/// <summary>
		/// Reads the summed bonus for one setting from the SummaryInfo static. The tests expect 1
		/// when no bonus is active and 2 when a bonus doubles it.
		/// </summary>
		static float Bonus(SettingName setting) => StaticType.SummaryInfo.Instance<ISummaryInfo>().GetSummary(setting).Bonus;

		/// <summary>
		/// This is the same file that ToBoard writes the starting profile into.
		/// </summary>
		static string SavedPath => Path.Combine(Application.persistentDataPath, "Profile", "Profile.json");

		/// <summary>
		/// The file is read again on every call, so the result shows only what the game has saved
		/// so far. First throws if the collection has no item with that referenceId.
		/// </summary>
		static JToken Saved(string collection, string id) => JObject.Parse(File.ReadAllText(SavedPath))[collection]["items"].First(i => (string)i["referenceId"] == id);

		/// <summary>A unit bought in the shop, its free upgrade taken by an ad (a rewarded ad watched).</summary>
		static void UpgradeByAd()
		{
			Run("click Shop");
			Run("click ItemPriceViewUnit[units.ship001.price]");
			Run("click WindowUnitFreeUpgrade/adsButton");
		}

		[Fact]
		public void A_time_warp_bought_for_gems_pays_the_fleets_earning_at_once()
		{
			ToBoard();
			Buy(1);
			double gold = Resource("resources.gold").Value;

			Run("click BoostsButton");
			Run("click ItemShopBoost(Clone)/buyButton");

			Assert.Equal(5, Resource("resources.gems").Value);
			// 4.4 * 3600 = 15,840, the same amount the congratulation text shows. The third
			// argument rounds both sides to whole gold. The warp costs 5 of the 10 starting gems.
			Assert.Equal(gold + 4.4 * 3600, Resource("resources.gold").Value, 0);
			Assert.Equal("+15,840", Text("WindowCongratulation/txtUpgradeDescription"));
		}

		[Fact]
		public void A_warp_with_too_few_gems_opens_the_gem_shop_and_takes_nothing()
		{
			ToBoard();
			Run("click BoostsButton");
			// The #2 suffix selects another ItemShopBoost than the plain path used in the test
			// above. That warp costs more than the 10 starting gems, so the gem shop opens and
			// gold stays at the 500 a new board starts with.
			Run("click ItemShopBoost(Clone)/buyButton#2");

			Assert.True(Shown("WindowShopGem"));
			Assert.Equal(10, Resource("resources.gems").Value);
			Assert.Equal(500, Resource("resources.gold").Value);
		}

		[Fact]
		public void A_speed_bonus_by_ad_doubles_the_speed_for_its_duration()
		{
			ToBoard();
			Run("click SpeedBoostButton");
			Run("click WindowSpeedBoost/adsButton");
			// A one-second wait lets the doubled speed take effect. After 300 more seconds the
			// bonus is back to 1 and the buff panel is gone.
			Run("wait 1");

			Assert.Equal(2f, Bonus(SettingName.Speed));
			Assert.Equal("x2", Text("PanelBuff/Value"));
			Run("wait 300");
			Assert.Equal(1f, Bonus(SettingName.Speed));
			Assert.False(Shown("PanelBuff"));
		}

		[Fact]
		public void A_permanent_bonus_grade_bought_for_gems_raises_its_multiplier_offers_the_next_grade_and_is_congratulated()
		{
			ToBoard();
			Run("click TycoonButton");
			Run("click ItemShopTycoon(Clone)/buyButton");

			Assert.Equal(1, Data<DataPermanentBonus>(ReferenceType.PermatentBonuses, "permanentBonuses.offlineEarnings").Grade);
			// Grade 1 of offline earnings sets the bonus to 1.5, shown as +50% and paid with 5
			// gems. The next grade is then listed at 10. The congratulation appears only after the
			// tycoon shop has closed.
			Assert.Equal(1.5f, Bonus(SettingName.OfflineEarning));
			Assert.Equal(5, Resource("resources.gems").Value);
			Assert.Equal("10", Text("ItemPriceTycoonView[offlineEarnings.2]/textRight"));
			Run("click WindowShopTycoon/Close");
			Assert.Equal("Offline earning +50%", Text("WindowCongratulation/txtUpgradeDescription"));
		}

		[Fact]
		public void A_random_bonus_flies_by_and_a_watched_ad_pays_it()
		{
			// The random bonus item comes on screen within 10 seconds only because FeatureShown
			// opened the feature. Its generated name is read from the scene to build the click
			// path.
			ToBoard(FeatureShown);
			Run("wait 10");
			ItemRandomBonus item = Object.FindObjectOfType<ItemRandomBonus>();
			Run("click " + item.name + "/button");
			Run("click WindowRandomBonus/adsButton");
			Run("wait 3");

			// The bonus that was paid is the only one with a purchase recorded. The asserts branch
			// on its type: a gold box puts gold boxes in two slots and leaves earning at 1, while
			// any other type doubles earning.
			var bonus = ExtensionsBase.GetDatas<DataRandomBonuses>(ReferenceType.RandomBonuses).Items.Cast<DataRandomBonus>().Single(b => b.Boughts.Count > 0);
			bool goldBox = bonus.Reference.BonusType == RandomBonusType.GoldBox;
			Assert.Equal(goldBox ? 2 : 0, ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots).Items.Cast<DataSlot>().Count(s => s.BoxType == UnitBoxType.Gold));
			Assert.Equal(goldBox ? 1f : 2f, Bonus(SettingName.Earning));
			Assert.Equal(bonus.Reference.Info.Translate(), Text("WindowBonusInfo/txtBonusName"));
			// Unity's overloaded == reports a destroyed object as null, so this passes only once
			// the flying item has been removed.
			Assert.True(item == null);
		}

		[Fact]
		public void The_roulette_spins_by_ad_and_pays_its_weighted_reward()
		{
			ToBoard();
			Run("click RouletteButton");
			Run("click WindowRoulette/adsButton");
			Run("wait 20");

			string text = Text("WindowCongratulation/txtUpgradeDescription");
			// The reward is random, so the text is checked against the four possible amounts. Its
			// value must equal the gold gained over 500, plus the gems gained over 10, plus all
			// the premium. After one spin the count reads 2/3.
			Assert.Contains(text, new[] { "1,000", "5", "5,000", "2" });
			Assert.Equal(double.Parse(text.Replace(",", "")), Resource("resources.gold").Value - 500 + Resource("resources.gems").Value - 10 + Resource("resources.premium").Value);
			Run("click btnExit");
			Assert.Equal("2/3", Text("WindowRoulette/textCount"));
		}

		[Fact]
		public void A_unit_bought_in_the_shop_is_offered_a_free_upgrade_and_the_ad_makes_it_the_next_unit()
		{
			ToBoard();
			UpgradeByAd();

			// The ad upgrade turns the ship001 just bought into ship002 in slot 0. Buying ship001
			// again no longer offers the free upgrade.
			Assert.Equal("units.ship002", Slot(0).UnitId);
			Assert.Equal("Motorboat", Text("WindowUnitFreeUpgradeWow/txtNewUnitName"));
			Run("click WindowUnitFreeUpgradeWow/Close");
			Run("click Shop");
			Run("click ItemPriceViewUnit[units.ship001.price]");
			Assert.False(Shown("WindowUnitFreeUpgrade"));
		}

		[Fact]
		public void The_career_shows_the_player_in_its_tabs_and_the_achievements_switch_tabs()
		{
			ToBoard();
			Run("click CareerButton");

			Assert.Equal("500", Text("ctrParamGoldCountView/ItemParamView(Clone)/textValue"));
			Assert.Equal("1", Text("Stats/txtUserLevel"));
			Run("click btnGlory");
			Assert.False(Shown("Stats"));
			Assert.Equal("Collected 0/3", Text("Glory/txtCollectedAmounts"));
			Run("click btnSettings");
			// The expected version text begins with a space and is compared exactly.
			Assert.Equal(" 1.0", Text("Settings/txtAppVersion"));

			Run("click AchievementsButton");
			Assert.True(Shown("WindowAchievment/ctrMemberElements"));
			Run("click WindowAchievment/btnQuests");
			Assert.True(Shown("WindowAchievment/ctrQuestsElements"));
			Assert.False(Shown("WindowAchievment/ctrMemberElements"));
		}

		[Fact]
		public void An_empty_user_name_is_refused_and_a_new_one_is_kept()
		{
			ToBoard();
			Run("click CareerButton");
			Run("click EditName");
			Run("click Input");
			// Forty backspaces empty the name field. Continuing with an empty name leaves the edit
			// window open, and a typed name is then saved and shown.
			Run("type " + new string('\b', 40));
			Run("click continueButton");

			Assert.True(Shown("WindowEditUsername"));
			Run("click Input");
			Run("type Captain");
			Run("click continueButton");
			Assert.Equal("Captain", Data<DataString>(ReferenceType.Strings, "strings.login").Value);
			Assert.Equal("Captain", Text("Stats/txtUserName"));
		}

		[Fact]
		public void A_first_unit_of_level_5_asks_to_rate_and_five_stars_open_the_store()
		{
			// The profile owns ship001 to ship004 and holds two ship004 units in slots 0 and 1.
			// Merging them makes the first level-5 unit. The level-up, new research and rate-us
			// windows follow in that order.
			ToBoard(FeatureShown + ", \"units\": {\"items\": [{\"referenceId\": \"units.ship001\", \"ownNumber\": 1}, {\"referenceId\": \"units.ship002\", \"ownNumber\": 1}, "
				+ "{\"referenceId\": \"units.ship003\", \"ownNumber\": 1}, {\"referenceId\": \"units.ship004\", \"ownNumber\": 2}, {\"referenceId\": \"units.ship005\"}, {\"referenceId\": \"units.ship006\"}]}, "
				+ "\"slots\": {\"items\": [{\"id\": \"0\", \"referenceId\": \"slots.usual\", \"unitId\": \"units.ship004\", \"state\": 1}, {\"id\": \"1\", \"referenceId\": \"slots.usual\", \"unitId\": \"units.ship004\", \"state\": 1}]}");
			Drag(0, "Slot[1]/ItemUnitMergeGames");
			Run("wait 1");
			Run("click WindowLevelUp/Close");
			Run("click WindowNewResearch/Close");
			// OK with no star chosen leaves the rate window open. Five stars then open the store
			// page and save strings.rateUs as True.
			Run("click WindowRateUs/okButton");

			Assert.True(Shown("WindowRateUs"));
			Run("click Star5");
			Run("click WindowRateUs/okButton");
			Assert.Equal("https://play.google.com/store/apps/details?id=com.example.mergeship", Application.OpenedUrls.Last());
			Assert.Equal("True", Data<DataString>(ReferenceType.Strings, "strings.rateUs").Value);
			Assert.False(Shown("WindowRateUs"));
		}

		[Fact]
		public void The_gem_shop_and_vip_show_the_store_prices_and_their_purchases_go_unpaid()
		{
			ToBoard();
			Run("click ItemResource [resources.gems]/button");
			Assert.Equal("0.99 USD", Text("ItemShopGem(Clone)/packCostText"));
			Run("click ItemShopGem(Clone)/buyPackButton");
			Run("click WindowShopGem/Close");
			Run("click Slot[+]/Add");
			Assert.Equal("7.99 USD a week", Text("WindowVIP/btnGetFreeText"));
			Run("click btnGetFree");
			Run("wait 1");

			Assert.Equal(10, Resource("resources.gems").Value);
			// Neither purchase is paid: gems stay at 10, every purchase count stays 0 and the
			// Slot[+] button still shows.
			Assert.All(ExtensionsBase.GetDatas<DataPurchases>(ReferenceType.Purchases).Items, p => Assert.Equal(0, ((DataPurchase)p).Count));
			Assert.True(Shown("Slot[+]"));
		}

		[Fact]
		public void The_tutorial_walks_the_first_run_and_then_boxes_come_on_their_timer()
		{
			// Booting with no profile starts the tutorial. Slot 0 holds a hidden box and the hand
			// points at it.
			Boot("merge");
			Run("wait 1");
			Run("click Agree");
			Run("wait 3");
			DataTutorial tutorial = Data<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");
			Assert.Equal(UnitState.Hidden, Slot(0).State);
			Assert.True(Shown("PanelTutorial/hand"));

			Run("click Slot[0]/ItemUnitMergeGames");
			Run("wait 3");
			Run("click Slot[1]/ItemUnitMergeGames");
			Drag(0, "Slot[1]/ItemUnitMergeGames");
			Run("wait 1");
			Run("click WindowNewResearch/Close");
			Drag(1, "PanelTrack");
			// Two boxes are opened, merged, and the result is dragged to the track, which puts the
			// tutorial at step 4. A fast buy and opening its box then complete the tutorial.
			Assert.Equal(4, tutorial.Step);
			Run("click FastBuy");
			Run("wait 3");
			Run("click Slot[0]/ItemUnitMergeGames");

			Assert.True(tutorial.IsCompleted);
			Assert.False(Shown("PanelTutorial/hand"));
			// Only after completion does the timer drop a box, which lands in slot 2 within 11
			// seconds.
			Run("wait 11");
			Assert.Equal("units.ship001", Slot(2).UnitId);
		}

		[Fact]
		public void Before_the_tutorial_ends_no_box_comes_on_the_timer()
		{
			Boot("merge");
			Run("wait 1");
			Run("click Agree");
			Run("wait 25");

			// A completed tutorial gets a box within 11 seconds. Here 25 seconds pass during the
			// tutorial, yet slot 1 stays empty.
			Assert.NotNull(Slot(0).UnitId);
			Assert.Null(Slot(1).UnitId);
		}

		[Fact]
		public void A_tutorial_completed_for_a_board_of_more_than_5_slots_stays_completed_after_a_restart()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SavedPath));
			// Writes a profile with six slot entries and no tutorial data, and the game reports
			// the tutorial completed. The 11-second wait lets the game save before the restart,
			// after which Slot[+] still shows.
			File.WriteAllText(SavedPath, "{\"slots\": {\"items\": [" + string.Join(", ", Enumerable.Range(0, 6).Select(i => "{\"id\": \"" + i + "\", \"referenceId\": \"slots.usual\"}")) + "]}}");
			Boot("merge");
			Run("wait 1");
			Run("click Agree");
			Assert.True(Data<DataTutorial>(ReferenceType.Tutorials, "tutorials.main").IsCompleted);
			Run("wait 11");

			Restart("merge");
			Run("wait 1");
			Assert.True(Shown("Slot[+]"));
		}

		[Fact]
		public void The_converter_turns_gold_into_premium_up_to_the_gold_there_is()
		{
			ToBoard();
			Run("click Shop");
			Run("click TabOthers");
			// This item's buy button opens the converter. Two pluses and a minus leave an amount
			// priced at 200 gold, and exchanging it gives 2 premium and leaves 300 gold. Max
			// followed by a plus then stops at 3, the most that the remaining gold covers.
			Run("click ItemShopOthers[permanentBonuses.trackEarning.grades.1]/buttonBuy");
			Run("click buttonPlus");
			Run("click buttonPlus");
			Run("click buttonMinus");
			Assert.Equal("200", Text("ItemPriceViewExchange[actions.goldtopremium.price]/textRight"));
			Run("click buttonExchange");

			Assert.Equal(2, Resource("resources.premium").Value);
			Assert.Equal(300, Resource("resources.gold").Value);
			Run("click buttonMax");
			Run("click buttonPlus");
			Assert.Equal("3", Text("WindowConverter/textFullReward"));
		}

		[Fact]
		public void A_grades_congratulation_waits_for_the_shop_to_close_and_leaves_the_converter_opened_meanwhile()
		{
			ToBoard();
			Run("click Shop");
			Run("click TabOthers");
			// Premium is bought first and the converter is closed. The later clicks reopen the
			// converter and buy a grade, and that grade's congratulation appears only after both
			// the converter and the shop are closed.
			foreach (string command in new[] { "ItemShopOthers[permanentBonuses.trackEarning.grades.1]/buttonBuy", "buttonPlus", "buttonPlus", "buttonExchange", "exitButton" })
				Run("click " + command);
			Run("click ItemShopOthers[permanentBonuses.trackEarning.grades.1]/buttonBuy");
			Run("click ItemShopOthers[permanentBonuses.unitsDiscount.grades.1]/buttonBuy");
			Run("wait 1");

			Assert.True(Shown("WindowConverter"));
			Assert.False(Shown("WindowCongratulation"));
			Run("click exitButton");
			Run("click WindowShop/Close");
			Assert.Equal("Earnings +10%", Text("WindowCongratulation/txtUpgradeDescription"));
		}

		[Fact]
		public void Experience_from_merges_raises_the_rank_pays_its_rewards_and_shows_the_level_up()
		{
			ToBoard();
			// Two merges give enough experience for rank 2. Its rewards take gems from 10 to 15,
			// show +1 in the special award and add a fifth slot.
			Buy(4);
			Drag(0, "Slot[1]/ItemUnitMergeGames");
			Run("wait 1");
			Run("click WindowNewResearch/Close");
			Drag(2, "Slot[3]/ItemUnitMergeGames");
			Run("wait 1");

			Assert.Equal(2, StaticType.RankSystem.Instance<IRankSystem>().Current.Level);
			Assert.Equal("2", Text("WindowLevelUp/txtUserLevel"));
			Assert.Equal("+1", Text("ItemLevelUpAward(Clone)/Special/Text"));
			Assert.Equal(15, Resource("resources.gems").Value);
			Assert.Equal(5, ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots).Items.Count);
		}

		[Fact]
		public void Ranks_after_the_two_given_are_made_from_the_two_before_with_their_rewards()
		{
			ToBoard();
			var ranks = ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks).Items.Cast<ReferenceRank>().ToList();

			// Rank 3 onwards is built from the two ranks before it, up to 100 ranks. So index 2
			// costs 43 and has no rewards, while index 3 carries rewards whose ids name rank 2.
			Assert.Equal(100, ranks.Count);
			Assert.Equal(43, ranks[2].Cost);
			Assert.Empty(ranks[2].Rewards.Items);
			Assert.Equal(new[] { "ranks.2.gems", "ranks.2.slot" }, ranks[3].Rewards.Items.Select(r => r.Id));
		}

		/// <summary>Watches a level-up ad, which the daily ad quest counts, and claims the quest's reward.</summary>
		static void ClaimTheAdQuest()
		{
			UpgradeByAd();
			Run("click WindowUnitFreeUpgradeWow/Close");
			Run("click QuestsButton");
			Run("click Daily/Content/ItemQuestView(Clone)/btnClaim");
		}

		[Fact]
		public void A_watched_ad_completes_the_daily_quest_its_reward_is_collected_and_the_next_grade_starts()
		{
			ToBoard();
			ClaimTheAdQuest();

			// The quest pays 1 gem, taking gems from 10 to 11, and its progress then reads 1/3 for
			// the next grade.
			Assert.Equal(11, Resource("resources.gems").Value);
			Assert.Equal("1", Text("WindowCongratulation/txtUpgradeDescription"));
			Run("click btnExit");
			Assert.Equal("1/3", Text("Daily/Content/ItemQuestView(Clone)/txtProgress"));
		}

		/// <summary>Waits for the save, moves the saved times (the quests' day, the last level-up ad...) a day back and starts the game again.</summary>
		static void NextDay()
		{
			Run("wait 11");
			JObject profile = JObject.Parse(File.ReadAllText(SavedPath));
			// Every resource whose referenceId starts with resources.time moves 86400 seconds (one
			// day) back. All other saved values stay as they are.
			foreach (JToken time in profile["resources"]["items"].Where(i => ((string)i["referenceId"]).StartsWith("resources.time")))
				time["value"].Replace(time["value"].Value<double>() - 86400);
			File.WriteAllText(SavedPath, profile.ToString());
			Restart("merge");
			Run("wait 2");
		}

		[Fact]
		public void A_daily_quest_keeps_its_progress_that_day_and_starts_again_the_next()
		{
			ToBoard();
			UpgradeByAd();
			Run("wait 11");
			Restart("merge");
			Run("wait 2");
			// The quest's count survives a restart on the same day. After NextDay it is back at 0
			// and in the Started state.
			Assert.Equal(1, Data<DataQuest>(ReferenceType.Quests, "quests.ads001").Amount);

			NextDay();
			Assert.Equal(0, Data<DataQuest>(ReferenceType.Quests, "quests.ads001").Amount);
			Assert.Equal(QuestState.Started, Data<DataQuest>(ReferenceType.Quests, "quests.ads001").State);
		}

		[Fact]
		public void A_daily_quest_collected_one_day_starts_again_from_its_first_grade_and_pays_the_next()
		{
			ToBoard();
			ClaimTheAdQuest();

			NextDay();
			ClaimTheAdQuest();
			// Claiming again after the day change pays the first grade once more, so gems go 10,
			// 11, then 12.
			Assert.Equal(12, Resource("resources.gems").Value);
			Assert.Equal("1", Text("WindowCongratulation/txtUpgradeDescription"));
		}

		/// <summary>Opens and closes the unit shop that many times.</summary>
		static void CloseShop(int times)
		{
			for (int i = 0; i < times; i++)
			{
				Run("click Shop");
				Run("click WindowShop/Close");
			}
		}

		[Fact]
		public void Every_fifth_shop_close_after_30_seconds_shows_an_ad_and_offers_no_ads()
		{
			ToBoard();
			// Ads count only 30 seconds after start. Four shop closes show none, and the fifth
			// shows a video followed by the no-ads offer at its store price.
			Run("wait 30");
			int shown = StandInAds.Shown.Count;
			CloseShop(4);
			Assert.Equal(shown, StandInAds.Shown.Count);

			CloseShop(1);
			Run("wait 1");
			Assert.Equal("video", StandInAds.Shown.Skip(shown).Single());
			Assert.Equal("2.99 USD", Text("WindowGetADSFree/buttonCaption"));
		}

		[Fact]
		public void No_ad_shows_once_no_ads_is_owned()
		{
			ToBoard();
			Run("wait 30");
			CloseShop(5);
			Run("wait 1");
			// PayNextPurchase lets the next store purchase be paid. Buying no ads therefore sets
			// its count to 1, and five more closes add no shown ad.
			StandInStore.PayNextPurchase();
			Run("click WindowGetADSFree/buyButton");
			Run("wait 1");
			int shown = StandInAds.Shown.Count;

			CloseShop(5);
			Run("wait 1");
			Assert.Equal(1, Data<DataPurchase>(ReferenceType.Purchases, "zalrarel.mergeship.purchases.adsremove").Count);
			Assert.Equal(shown, StandInAds.Shown.Count);
		}

		[Fact]
		public void A_gem_pack_goes_unpaid_and_once_the_store_pays_its_gems_come_and_are_saved_at_once()
		{
			ToBoard();
			Run("click ItemResource [resources.gems]/button");
			Run("click ItemShopGem(Clone)/buyPackButton");
			Run("wait 1");
			Assert.Equal(10, Resource("resources.gems").Value);

			StandInStore.PayNextPurchase();
			Run("click ItemShopGem(Clone)/buyPackButton");
			// The first pack was not paid, so gems stayed at 10. After this paid one, two frames
			// are enough for the 100 gems to arrive (10 to 110) and for the gems and the purchase
			// count to be written to the profile file.
			Run("frames 2");
			Assert.Equal(110, Resource("resources.gems").Value);
			Assert.Equal(110, Saved("resources", "resources.gems")["value"].Value<double>());
			Assert.Equal(1, Saved("purchases", "mergeship.purchases.gems1")["count"].Value<long>());
		}

		[Fact]
		public void The_tournament_lists_the_top_with_the_players_place_and_the_score_follows_the_gold()
		{
			Boot("merge");
			Run("wait 1");
			Run("click Agree");
			Run("click TournamentButton");
			Run("click buttonEnter");

			// The top lists four entries with the player in fourth place. After a fast buy the
			// tournament score equals the gold resource's Score, and the career shows the same
			// place.
			Assert.Equal(4, Object.FindObjectsOfType<ItemTop>().Length);
			Assert.Equal("4", Text("ItemTop(Clone)/place"));
			DataTop top = Data<DataTop>(ReferenceType.Tops, "tops.earnings");
			Run("click FastBuy");
			Assert.Equal(Resource("resources.gold").Score, top.Score);
			Run("click WindowTournament/Close");
			Run("click CareerButton");
			Assert.Equal("4", Text("Stats/txtUserRankLevel"));
		}
	}
}
