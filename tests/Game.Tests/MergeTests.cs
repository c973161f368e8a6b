/*
 * Drives the merge game through Run commands, checks its data and UI, and supplies the board
 * helpers that MergeExtrasTests also uses. Data is read from ExtensionsBase collections by slot
 * index or resource id, and UI is found by scene path. ToBoard writes a profile with the tutorial
 * at step 6 before booting, so each test starts on the board with 500 gold and 10 gems. Tests
 * cover boxes from the generator, merging, swapping and removing units, track earnings, offline
 * earning after the saved time moves back, the shop, fast buy and features opening.
 */
using System.IO;
using CyreLor;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class MergeTests : Start
	{
		internal static DataSlot Slot(int index) => (DataSlot)ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots).Items[index];

		/// <summary>
		/// Returns 0 when the slot holds no unit, so an empty slot counts as level 0.
		/// </summary>
		internal static long Level(int slot) => Slot(slot).DataUnit?.Reference.Level ?? 0;

		internal static DataResource Resource(string id) => ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, id);

		internal static bool Shown(string path) => UIInteraction.FindByPath(path) != null;

		/// <summary>
		/// Throws when the path is not found or the object has no TextMeshProUGUI.
		/// </summary>
		internal static string Text(string path) => UIInteraction.FindByPath(path).GetComponent<TextMeshProUGUI>().text;

		/// <summary>A player past the tutorial (a saved profile with its last step, and more saved collections) up to the board: the privacy policy agreed.</summary>
		internal static void ToBoard(string more = "")
		{
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Profile"));
			// The extra text is spliced in before the closing brace, so any value passed in must
			// begin with a comma.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "Profile", "Profile.json"), "{\"tutorials\": {\"items\": [{\"referenceId\": \"tutorials.main\", \"step\": 6}]}" + more + "}");
			Boot("merge");
			Run("wait 1");
			Run("click Agree");
		}

		/// <summary>Fast buys that many units and waits until their boxes have opened.</summary>
		internal static void Buy(int count)
		{
			for (int i = 0; i < count; i++)
				Run("click FastBuy");
			// Every fast buy is clicked first, then one 7-second wait covers all their boxes,
			// which open in about that time.
			Run("wait 7");
		}

		internal static void Drag(int from, string to) => Run("drag Slot[" + from + "]/ItemUnitMergeGames " + to);

		[Fact]
		public void The_generator_drops_a_box_into_a_free_slot_and_the_box_opens_into_a_unit()
		{
			ToBoard();
			// After 10 seconds the generator's box has landed in slot 0 and is still hidden in its
			// case. Another 7 seconds open it into a level-1 unit.
			Run("wait 10");

			Assert.Equal("units.ship001", Slot(0).UnitId);
			Assert.Equal(UnitState.Hidden, Slot(0).State);
			Assert.True(Shown("Slot[0]/ItemUnitMergeGames/Case"));

			Run("wait 7");

			Assert.Equal(UnitState.Normal, Slot(0).State);
			Assert.Equal("1", Text("Slot[0]/ItemUnitMergeGames/Level"));
			Assert.Null(Slot(1).UnitId);
		}

		[Fact]
		public void A_box_cannot_be_dragged_but_a_click_opens_it_once_landed()
		{
			ToBoard();
			Run("wait 11");

			// Dragging a hidden box to the track leaves it hidden, but a click opens it.
			Drag(0, "PanelTrack");
			Assert.Equal(UnitState.Hidden, Slot(0).State);

			Run("click Slot[0]/ItemUnitMergeGames");
			Assert.Equal(UnitState.Normal, Slot(0).State);
		}

		[Fact]
		public void Two_units_of_a_level_merge_into_the_next_level_and_a_first_one_is_shown()
		{
			ToBoard();
			Buy(2);

			Drag(0, "Slot[1]/ItemUnitMergeGames");
			Run("wait 1");

			Assert.Null(Slot(0).UnitId);
			Assert.Equal(2, Level(1));
			// One merge into level 2 gives 20 experience and opens the research window for the new
			// unit.
			Assert.Equal(20, Resource("resources.experience").Value);
			Assert.Equal("Motorboat", Text("WindowNewResearch/Name"));
		}

		[Fact]
		public void A_unit_dropped_on_another_level_swaps_with_it_and_one_dropped_on_remove_goes()
		{
			ToBoard();
			Buy(3);
			Drag(0, "Slot[1]/ItemUnitMergeGames");
			Run("wait 1");
			Run("click WindowNewResearch/Close");

			// Units of different levels swap places: the level-2 unit moves to slot 2 and the
			// level-1 unit to slot 1.
			Drag(1, "Slot[2]/ItemUnitMergeGames");
			Assert.Equal(1, Level(1));
			Assert.Equal(2, Level(2));

			Drag(1, "Remove");
			Assert.Null(Slot(1).UnitId);
		}

		[Fact]
		public void A_unit_dropped_on_the_track_runs_its_way_and_each_lap_pays_gold()
		{
			ToBoard();
			Buy(1);
			double gold = Resource("resources.gold").Value;

			Drag(0, "PanelTrack");
			Assert.Equal(UnitState.Busy, Slot(0).State);
			Assert.Equal("1/2", Text("PanelSpawns/Info"));
			// One level-1 unit on the track earns 4 gold a second. After 20 seconds the gain must
			// lie between 40 and 84, and the gold panel shows the whole part.
			Assert.Equal("4/sec", Text("PanelGold/Delta"));

			Run("wait 20");

			Assert.InRange(Resource("resources.gold").Value, gold + 40, gold + 84);
			Assert.Equal(((long)Resource("resources.gold").Value).ToString(), Text("PanelGold/Value"));

			Run("click Slot[0]/ItemUnitMergeGames");
			Assert.Equal(UnitState.Normal, Slot(0).State);
		}

		/// <summary>A unit on the track, saved; then the saved profile's time moves an hour back and the game starts again.</summary>
		static void AnHourAway()
		{
			ToBoard();
			Buy(1);
			Drag(0, "PanelTrack");
			Run("wait 11");

			string file = Path.Combine(Application.persistentDataPath, "Profile", "Profile.json");
			JObject profile = JObject.Parse(File.ReadAllText(file));
			// Only slot 0's last earning time moves an hour back. So the offered offline earning
			// covers roughly 3600 seconds at 4 gold a second, from 14,400 to 14,520.
			profile["slots"]["items"][0]["lastEarnedTS"] = profile["slots"]["items"][0]["lastEarnedTS"].Value<double>() - 3600;
			File.WriteAllText(file, profile.ToString());

			Restart("merge");
			Run("wait 2");
		}

		[Fact]
		public void After_time_away_the_offline_earning_is_offered_and_an_ad_doubles_it()
		{
			AnHourAway();
			double gold = Resource("resources.gold").Value;
			double earned = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots).OfflineEarned;

			Assert.InRange(earned, 3600 * 4, 3630 * 4);
			Assert.Equal(earned.ToFormatNumber(), Text("WindowOfflineEarning/Amount"));

			Run("click WindowOfflineEarning/Ads");
			Run("wait 1");

			// The ad pays twice the offered amount, compared to three decimal places.
			Assert.Equal(gold + 2 * earned, Resource("resources.gold").Value, 3);
			Assert.False(Shown("WindowOfflineEarning"));
		}

		[Fact]
		public void The_gem_offer_without_the_gems_opens_the_gem_shop_and_pays_nothing()
		{
			AnHourAway();
			double gold = Resource("resources.gold").Value;
			// With only 2 gems the gem option cannot be paid. The gem shop opens and neither gold
			// nor gems change.
			Resource("resources.gems").Set(2);

			Run("click WindowOfflineEarning/Gems");
			Run("wait 1");

			Assert.True(Shown("WindowShopGem"));
			Assert.Equal(gold, Resource("resources.gold").Value, 3);
			Assert.Equal(2, Resource("resources.gems").Value);
		}

		[Fact]
		public void The_shop_sells_a_unit_for_gold_into_a_free_slot_and_its_price_grows()
		{
			ToBoard();
			Run("click Shop");
			Assert.True(Shown("ItemRequirement[units.ship002]"));

			Run("click ItemPriceViewUnit[units.ship001.price]");

			Assert.Equal("units.ship001", Slot(0).UnitId);
			Assert.Equal(UnitBoxType.Shop, Slot(0).BoxType);
			// The unit costs 100 (500 to 400) and its next price reads 110. The Shop box type is
			// still there after a restart, once the 11-second wait has let the game save.
			Assert.Equal(400, Resource("resources.gold").Value);
			Run("click WindowUnitFreeUpgrade/Close");
			Run("click Shop");
			Assert.Equal("110", Text("ItemPriceViewUnit[units.ship001.price]/Text"));
			Run("wait 11");

			Restart("merge");
			Run("wait 1");
			Assert.Equal(UnitBoxType.Shop, Slot(0).BoxType);
		}

		[Fact]
		public void A_fast_buy_with_no_free_slot_shows_the_caption_and_takes_no_gold()
		{
			ToBoard();
			Buy(1);
			// Thirty-five seconds of generator boxes fill every slot, so GetFree returns null. A
			// fast buy then only shows the NoSlots caption, which is gone after 3 seconds, and
			// gold stays at the 400 left by the single buy.
			Run("wait 35");
			Assert.Null(ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots).GetFree());

			Run("click FastBuy");

			Assert.True(Shown("FastBuy/NoSlots"));
			Assert.Equal(400, Resource("resources.gold").Value);
			Run("wait 3");
			Assert.False(Shown("FastBuy/NoSlots"));
		}

		[Fact]
		public void A_feature_opens_at_its_unit_level_with_a_congratulation()
		{
			ToBoard();
			Assert.False(Shown("FeatureChecker/RandomBonuses"));
			Buy(3);
			Run("wait 10");
			Drag(0, "Slot[1]/ItemUnitMergeGames");
			Run("wait 1");
			Run("click WindowNewResearch/Close");
			Drag(2, "Slot[3]/ItemUnitMergeGames");
			Run("wait 1");
			Run("click WindowLevelUp/Close");
			// The three merges raise the rank to 4 and reach the unit level that opens random
			// bonuses. The windows then come in order: level up, new research, then the feature
			// congratulation.
			Drag(1, "Slot[3]/ItemUnitMergeGames");
			Run("wait 1");

			Assert.True(Shown("FeatureChecker/RandomBonuses"));
			Assert.Equal("4", Text("WindowLevelUp/txtUserLevel"));
			Run("click WindowLevelUp/Close");
			Assert.Equal("Yacht", Text("WindowNewResearch/Name"));
			Run("click WindowNewResearch/Close");
			Assert.Equal("Random bonuses are open", Text("WindowCongratulationFeature/Text"));
		}
	}
}
