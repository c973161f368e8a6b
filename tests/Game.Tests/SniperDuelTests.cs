/*
 * End-to-end tests of the sniperduel game, driven through the host's text commands (click, type,
 * key, wait, frames) and checked against the profile, the shop entities, the weapon stack and UI
 * objects looked up by path. Each test first signs in with SignedIn, then acts and asserts. The
 * helpers resolve each service from StaticType on every call, so after Restart they read the new
 * run's objects. The base class resets the engine and gives each test its own data folder.
 */
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class SniperDuelTests : Start
	{
		static IProfile Profile => StaticType.Profile.Instance<IProfile>();
		static IShopEntity Entity(int id) => StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(id);
		static IStackController Stack => StaticType.StackController.Instance<IStackController>();
		static GameObject At(string path) => UIInteraction.FindByPath(path);
		/// <summary>
		/// At returns null for a missing path, as the Null asserts rely on, so Text on a missing
		/// path throws instead of failing an assertion.
		/// </summary>
		static string Text(string path) => At(path).GetComponent<UnityEngine.UI.Text>().text;

		static void SignedIn()
		{
			// Bundles are installed before Boot so the boot scene can load the game's content.
			Host.Program.InstallBundles();
			Boot("sniperduel");
			foreach (string command in new[] { "wait 1", "click Login", "type sniper", "click Password", "type secret", "click SignIn", "wait 1" })
				Run(command);
		}

		static void Cheat(string cheat)
		{
			// The cheat is typed between two BackQuote presses and sent with Return.
			Run("key BackQuote");
			Run("type " + cheat);
			Run("key Return");
			Run("key BackQuote");
		}

		[Fact]
		public void A_weapon_bought_goes_into_the_slot_and_the_chosen_slot_is_kept_next_run()
		{
			SignedIn();
			Run("click ItemWindowSelectItem(Clone)");
			Run("click M24/Buy");
			Run("click Yes");

			// With the 1000 starting credits implied by the next test (1000 - 900 = 100), buying
			// the M24 for 200 left means it costs 800.
			Assert.Equal(200, Profile.Credits);
			Assert.Equal(2, Stack.GetWeaponID(0));
			Assert.Equal(ItemShopState.Available, Entity(1).State);

			Run("click ItemWindowSelectItem(Clone)");
			Run("click AWP/Select");
			Run("wait 11");
			Restart("sniperduel");
			Run("wait 2");

			// After the restart the AWP (id 1) chosen before it is back in slot 0 and credits are
			// unchanged, so both were saved.
			Assert.Equal(1, Stack.GetWeaponID(0));
			Assert.Equal(ItemShopState.Selected, Entity(1).State);
			Assert.Equal(ItemShopState.Available, Entity(2).State);
			Assert.Equal(200, Profile.Credits);
		}

		[Fact]
		public void A_sold_weapon_refunds_four_fifths_of_its_cost_and_leaves_its_slot()
		{
			SignedIn();
			StaticType.UI.Reaction(Message.ItemShopOperation, false, "Sell", "AWP", ItemOperationType.Sell, Entity(1));
			Run("click Yes");

			// Starting from 1000, the sale adds 400, which is four fifths of a 500 cost.
			Assert.Equal(1400, Profile.Credits);
			Assert.Equal(ItemShopState.Priced, Entity(1).State);
			Assert.Equal(-1, Stack.GetWeaponID(0));
		}

		[Fact]
		public void Buying_with_too_few_credits_changes_nothing()
		{
			SignedIn();
			Cheat("credits -900");
			Run("click ItemWindowSelectItem(Clone)");
			Run("click M24/Buy");
			// With 100 credits against the M24's 800, no confirmation window opens.
			Assert.Null(At("Yes"));

			// Sending the buy message directly skips the button, so the shop's own credit check is
			// tested. The asserts below show it changes nothing.
			StaticType.UI.Reaction(Message.ItemShopBuy, At("M24").GetComponent<ItemShop>());
			Run("click Yes");

			Assert.Equal(100, Profile.Credits);
			Assert.Equal(ItemShopState.Priced, Entity(2).State);
			Assert.Equal(1, Stack.GetWeaponID(0));
		}

		[Fact]
		public void Experience_raises_the_rank_pays_its_reward_and_unlocks_the_shop_items_of_that_rank()
		{
			SignedIn();
			Cheat("expa 600");

			Assert.Equal(2, StaticType.RankSystem.Instance<IRankSystem>().Current.Level);
			// 1300 is the 1000 start plus a 300 reward for reaching level 2.
			Assert.Equal(1300, Profile.Credits);
			Assert.Equal(Page.LevelUp, StaticType.UI.Instance<IUI>().CurrentPage);
			Assert.NotNull(At("WindowLevelUp"));
			Assert.Equal(ItemShopState.Priced, Entity(3).State);

			// Entity 3 is locked again by hand to check that opening the shop window unlocks it
			// once more from the current rank.
			Entity(3).State = ItemShopState.Locked;
			Run("click WindowLevelUp/Close");
			Run("click ItemWindowSelectItem(Clone)");

			Assert.Equal(ItemShopState.Priced, Entity(3).State);
			Run("click M24/Buy");
			Run("click Yes");
			// The third argument is the precision: 3 decimal places.
			Assert.Equal(0.1f, At("WindowAccountInfo/expa").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);

			Cheat("expa 5000");
			Assert.Equal(4, StaticType.RankSystem.Instance<IRankSystem>().Current.Level);
			Assert.Equal("4", At("WindowLevelUp/Level").GetComponent<TMPro.TextMeshProUGUI>().text);
		}

		[Fact]
		public void Equipment_changes_skin_and_items_and_the_hangar_shows_the_chosen_weapon()
		{
			SignedIn();
			Run("click Equipment");
			Run("click Skin/Next");
			Run("click Skin/Next");
			Run("click Skin/Previous");
			Assert.Equal("Forest", Text("Skin/Title"));
			Assert.Equal("Forest", At("Sniper(Clone)/Body").GetComponent<Renderer>().material.mainTexture.name);

			Run("click ItemCustomizationSlot(Clone)/Next");
			Assert.Equal("Beret", Text("ItemCustomizationSlot(Clone)/Item"));
			Assert.NotNull(At("Helmet/Beret"));
			Assert.Null(At("Helmet/Cap"));
			Assert.Equal(1, Profile.GetItemIdInSlot(CustomizeType.Helmet));

			Run("click Random");
			Assert.Single(At("Sniper(Clone)/Vest").GetComponentsInChildren<CyreLor.Customization.CustomizationItem>());

			Run("key Escape");
			Run("click Weapons");
			Run("click ItemWeaponShop(Clone)#2");
			Assert.NotNull(At("Weapon/Point/M24(Clone)"));
			Assert.Null(At("Weapon/Point/AWP(Clone)"));
		}

		[Fact]
		public void The_start_joins_a_room_counts_down_loads_the_chosen_map_and_spawns_this_players_unit()
		{
			SignedIn();
			Run("click ToBattle");
			Run("click ItemMap(Clone)#1");
			Run("click WindowGlobalMap/Start");
			Run("wait 1");

			Assert.Equal("sniper", PhotonNetwork.player.NickName);
			Assert.True(PhotonNetwork.isMasterClient);
			Assert.Equal("sniperduel_ridge", PhotonNetwork.room.CustomProperties["map"]);
			Assert.Equal("1", Text("PanelWaiting/Count"));
			Run("wait 4");
			Assert.Equal("6", Text("PanelWaiting/Count"));
			Assert.Equal("4", Text("PanelWaiting/TimerPanel/Timer"));

			// Up to 300 one-frame steps wait for the map scene, so a load that never finishes
			// fails the asserts instead of hanging the test.
			for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "sniperduel_ridge"; i++)
				Run("frames 1");
			Assert.Equal("RIDGE", Text("WindowLoading/Title"));
			Assert.NotEmpty(Text("WindowLoading/Tip"));
			Assert.Equal("100%", Text("WindowLoading/Percent"));
			Run("wait 1");

			PhotonView unit = Assert.Single(Object.FindObjectsOfType<PhotonView>());
			Assert.True(unit.isMine);
			// The unit spawns at one of two sides, x = -40 or x = 40.
			Assert.Contains(unit.transform.position.x, new[] { -40f, 40f });
			Assert.Equal(Page.Battle, StaticType.UI.Instance<IUI>().CurrentPage);
			Assert.Null(At("PanelWaiting"));
		}
	}
}
