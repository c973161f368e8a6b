/*
 * Drives the game end to end through scripted input commands passed to Run, then checks scene
 * objects, weapon settings and HUD texts. ToBattle boots, signs in, leaves one map switched on and
 * enters battle, returning the player's FPController object. The helpers Fire, Walk, Bot and Kill
 * build on Run to click, move along an input axis, wait for a bot and aim and shoot until it is
 * down. Every test begins with ToBattle, so each one repeats the whole sign-in flow, and the
 * asserted numbers rest on the layout and weapon settings of the loaded maps.
 */
using System.Linq;
using CyreLor;
using CyreLor.BOTS;
using CyreLor.WEAPONS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : Start
	{
		static GameObject Find(string path) => UnityEngine.EventSystems.UIInteraction.FindByPath(path);

		/// <summary>
		/// Text reads a legacy UI Text and Tmp reads a TextMeshPro label, so each path must use the
		/// helper matching its component; neither checks the result of Find, so a missing path ends
		/// the test with an exception rather than a failed assertion.
		/// </summary>
		static string Text(string path) => Find(path).GetComponent<Text>().text;

		static string Tmp(string path) => Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;

		/// <summary>Signs in and goes to battle on the map left on in WindowMode (1 arena, 2 hills, 3 royale: the others are switched off).</summary>
		static GameObject ToBattle(int map)
		{
			// Boot has to come first; every later step is a command sent through Run.
			Boot("panzers");
			Run("wait 1");
			Run("click WindowLogin/Login");
			Run("type pilot");
			Run("click WindowLogin/Password");
			Run("type secret");
			Run("click WindowLogin/SignIn");
			Run("click WindowMain/Maps");
			// Each map other than the chosen one is clicked, so for map 2 the items #1 and #3 are
			// clicked and only map 2 stays on.
			foreach (int other in new[] { 1, 2, 3 }.Where(m => m != map))
				Run("click ItemMap(Clone)#" + other);
			Run("click WindowMode/Back");
			Run("click WindowMain/ToBattle");
			Run("wait 1");
			// The one-second wait gives the battle scene time to load before the player controller
			// is looked up.
			return Object.FindObjectOfType<FPController>().gameObject;
		}

		static void Fire()
		{
			// The button is held for one frame and then released.
			Run("hold Mouse0");
			Run("frames 1");
			Run("release Mouse0");
		}

		static void Walk(string axis, float value, float seconds)
		{
			// The axis is set back to 0 afterwards so the unit stops moving before the next step.
			Run("axis " + axis + " " + value);
			Run("wait " + seconds);
			Run("axis " + axis + " 0");
		}

		static IWeaponBehaviour Weapon(GameObject unit) => unit.GetComponent<WeaponSwitcher>().CurrentWeapon;

		static Transform Bot()
		{
			AISettings bot = null;
			// Polls one frame at a time for up to 1500 frames; if no bot appears, bot stays null
			// and the return line throws.
			for (int i = 0; i < 1500 && bot == null; i++)
			{
				Run("frames 1");
				bot = Object.FindObjectOfType<AISettings>();
			}
			return bot.transform;
		}

		/// <summary>Turns the view to the bot (5 of Mouse X a degree) and fires, until the bot is down.</summary>
		static void Kill(Transform bot)
		{
			Transform view = Object.FindObjectOfType<FPCamera>().transform;
			HitPointsSystem hp = bot.GetComponent<HitPointsSystem>();
			for (int i = 0; i < 40 && hp.HitPoints.current > 0; i++)
			{
				Vector3 to = bot.position - view.position;
				// Atan2(x, z) gives the yaw toward the bot with 0 along +z, and DeltaAngle turns
				// it into the shortest signed turn; with the view at yaw 350 and the bot straight
				// along +x, the target is 90 and the turn is 100, sent as Mouse X 500.
				float turn = Mathf.DeltaAngle(view.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
				// The invariant culture keeps a dot as the decimal separator in the command text.
				Run("axis Mouse X " + (turn * 5).ToString(System.Globalization.CultureInfo.InvariantCulture));
				Run("axis Mouse X 0");
				Fire();
				Run("wait 0.3");
			}
		}

		[Fact]
		public void The_picked_rifle_fires_reloads_from_its_ammunition_a_picked_pistol_takes_its_place_and_the_wheel_switches_back()
		{
			GameObject unit = ToBattle(2);
			Assert.Equal("rifle", ((Component)Weapon(unit)).name);

			// The beam shows only while the fire button is down: it is active after one held frame
			// and hidden again one frame after release.
			GameObject beam = unit.transform.Find("View/Cannon/Beam").gameObject;
			Assert.False(beam.activeSelf);
			Run("hold Mouse0");
			Run("frames 1");
			Assert.True(beam.activeSelf);
			Run("release Mouse0");
			Run("frames 1");
			Assert.False(beam.activeSelf);
			// One shot leaves 4 in the cage with 10 in reserve; the reload below moves one round
			// across, giving 5 and 9.
			Assert.Equal("4", Text("WindowHud/Ammo/Cage"));
			Assert.Equal("10", Text("WindowHud/Ammo/Ammunition"));
			Run("hold R");
			Run("frames 1");
			Run("release R");
			// The 1.1-second wait lets the reload finish before the HUD is read.
			Run("wait 1.1");
			Assert.Equal("5/9", Text("WindowHud/Shells"));
			Assert.Equal("5", Text("WindowHud/Ammo/Cage"));
			Fire();
			Assert.Equal("4", Text("WindowHud/Ammo/Cage"));
			Assert.Equal("9", Text("WindowHud/Ammo/Ammunition"));

			// Walking back for 1.5 seconds reaches a pistol, which becomes the current weapon
			// while the rifle is hidden.
			Walk("Vertical", -1, 1.5f);
			Transform hands = unit.transform.Find("View/WeaponContainer");
			Assert.Equal("pistol", ((Component)Weapon(unit)).name);
			Assert.False(hands.Find("rifle").gameObject.activeSelf);
			// One step of the scroll wheel switches back to the rifle.
			Run("axis Mouse ScrollWheel 1");
			Assert.Equal("rifle", ((Component)Weapon(unit)).name);
			Assert.False(hands.Find("pistol").gameObject.activeSelf);
		}

		[Fact]
		public void Firing_with_an_empty_magazine_and_no_ammunition_left_does_nothing()
		{
			GameObject unit = ToBattle(2);
			Walk("Vertical", -1, 1.5f);
			// The wait in the loop header runs after each shot, spacing them 0.6 seconds apart.
			for (int i = 0; i < 2; i++, Run("wait 0.6"))
				Fire();
			Run("wait 0.6");
			Assert.Equal(2f, Weapon(unit).SettingsContainer.GetSetting(SettingName.Cage).current);
			for (int i = 0; i < 2; i++, Run("wait 0.6"))
				Fire();
			Assert.Equal("0", Text("WindowHud/Ammo/Cage"));
			Assert.Equal("0", Text("WindowHud/Ammo/Ammunition"));

			// The extra shots, with a two-second gap for any reload in between, must leave the
			// cage at 0 both on the HUD and in the weapon setting.
			Fire();
			Run("wait 2");
			Fire();
			Assert.Equal("0", Text("WindowHud/Ammo/Cage"));
			Assert.Equal(0f, Weapon(unit).SettingsContainer.GetSetting(SettingName.Cage).current);
		}

		[Fact]
		public void The_shooter_breaks_a_fence_his_shell_blast_destroys_the_barrel_and_hurts_him_on_the_HUD_hits_wear_a_bot_down_to_the_kill_feed_and_it_respawns_whole()
		{
			// Keeps the player's hit-point clamper so its value can be read after the blast.
			Clamper own = ToBattle(2).GetComponent<HitPointsSystem>().HitPoints;
			Assert.Equal("100", Text("WindowHud/Health/Current"));
			Assert.NotNull(GameObject.Find("Boards"));
			Walk("Vertical", 1, 8);
			Assert.Null(GameObject.Find("Boards"));
			// Mouse1 fires the shell whose blast must remove the barrel and leave the shooter
			// between 40 and 50 hit points.
			Run("key Mouse1");
			Run("wait 1");
			Assert.Null(GameObject.Find("Barrel"));
			Assert.InRange(own.current, 40, 50);
			// The HUD shows the hit points rounded down, so 45.7 is shown as 45.
			Assert.Equal(Mathf.Floor(own.current).ToString(), Text("WindowHud/Health/Current"));

			Transform bot = Bot();
			HitPointsSystem hp = bot.GetComponent<HitPointsSystem>();
			Kill(bot);
			Assert.Equal(0f, hp.HitPoints.current);
			// The kill feed must hold an entry whose Victim text contains the bot's name.
			Assert.Contains(Object.FindObjectsOfType<CyreLor.UI.ItemBattleChat>(), item => item.transform.Find("Victim").GetComponent<Text>().text.Contains(bot.name));
			Assert.Equal("Hit", Text("WindowBattleAchievements/Action"));

			// After 3.5 seconds the bot must be back at full hit points and within 4 units of its
			// respawn point.
			Run("wait 3.5");
			Assert.Equal(100f, hp.HitPoints.current);
			Assert.True(Vector3.Distance(new Vector3(15, 0.1f, -10), bot.position) < 4);
		}

		[Fact]
		public void Team_deathmatch_counts_the_kill_for_the_team_runs_its_phases_on_the_timer_shows_the_result_pays_awards_and_leaves()
		{
			ToBattle(1);
			IProfile profile = StaticType.Profile.Instance<IProfile>();
			Kill(Bot());
			Assert.Equal("1", Tmp("WindowHud/Info/Score0"));

			// Polls every half second for up to 10 seconds; the null-conditional lets the loop go
			// on while the announcement window is absent.
			for (int i = 0; i < 20 && Find("WindowAnnoncement/Label")?.GetComponent<TMPro.TextMeshProUGUI>().text != "Fight!"; i++)
				Run("wait 0.5");
			Assert.Equal("Fight!", Tmp("WindowAnnoncement/Label"));
			Run("wait 1");
			// The timer shows minutes and seconds, so "00:" is prepended to parse it as hours,
			// minutes and seconds: "02:30" becomes 150 seconds.
			System.TimeSpan left = System.TimeSpan.Parse("00:" + Tmp("WindowHud/Timer"));
			Run("wait 3");
			// After a 3-second wait the timer must read exactly 3 seconds less.
			Assert.Equal(left.TotalSeconds - 3, System.TimeSpan.Parse("00:" + Tmp("WindowHud/Timer")).TotalSeconds);
			for (int i = 0; i < 60 && Find("WindowResult") == null; i++)
				Run("wait 1");
			Assert.Equal("1", Text("WindowResult/Teams/Team0"));
			Assert.Equal("pilot", Text("WindowResult/Teams/Team0/ItemTeamPlayer(Clone)/Login"));
			Assert.Equal("Time is up", Text("WindowResult/Title"));
			Assert.True(profile.Credits > 0);
			Assert.True(profile.Expa > 0);

			Run("wait 6");
			Assert.Equal("lev_base", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void Without_team_damage_the_own_shell_blast_hurts_nobody_of_the_team_and_counts_no_hit()
		{
			ToBattle(1);
			// Pitches the view before firing the shell so its blast lands near the player's own
			// team.
			Run("axis Mouse Y -300");
			Run("axis Mouse Y 0");
			Run("key Mouse1");
			Run("wait 1");
			Assert.Equal("100", Text("WindowHud/Health/Current"));
			// No hit is counted, so the achievement label stays empty.
			Assert.Equal("", Text("WindowBattleAchievements/Action"));
		}

		[Fact]
		public void A_battle_after_a_hills_battle_runs_its_own_rules_and_ends_at_base()
		{
			ToBattle(2);
			Run("click WindowHud/Pause");
			Run("click WindowBattleMenu/ToBase");
			Run("click WindowApplyExit/Yes");
			Run("wait 1");
			Run("click WindowMain/Maps");
			// After the hills battle, maps 1 and 3 are off and map 2 is on; these two clicks turn
			// 1 on and 2 off, so the arena is loaded.
			Run("click ItemMap(Clone)#1");
			Run("click ItemMap(Clone)#2");
			Run("click WindowMode/Back");
			Run("click WindowMain/ToBattle");
			Run("wait 1");
			Assert.Equal("panzers_arena", SceneManager.GetActiveScene().name);
			// Exactly one GameRules object must exist, so the rules of the earlier battle are not
			// left over.
			Assert.Single(Object.FindObjectsOfType<GameRules>());

			for (int i = 0; i < 60 && SceneManager.GetActiveScene().name != "lev_base"; i++)
				Run("wait 1");
			Assert.Equal("lev_base", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void A_kill_by_this_player_counts_him_a_frag()
		{
			ToBattle(2);
			Assert.False(Find("WindowBattleRankSystem/Grid/ItemFrag(Clone)").GetComponent<Toggle>().isOn);
			Kill(Bot());
			// After one kill the first frag item is on and the second is still off.
			Assert.True(Find("WindowBattleRankSystem/Grid/ItemFrag(Clone)#1").GetComponent<Toggle>().isOn);
			Assert.False(Find("WindowBattleRankSystem/Grid/ItemFrag(Clone)#2").GetComponent<Toggle>().isOn);
		}

		[Theory]
		[InlineData(2)]
		[InlineData(3)]
		public void Deathmatch_and_battle_royale_keep_no_team_score_and_go_from_waiting_to_the_result_with_awards(int map)
		{
			ToBattle(map);
			Kill(Bot());
			// These modes keep no team score, so Score0 stays at 0 even after a kill.
			Assert.Equal("0", Tmp("WindowHud/Info/Score0"));
			// Polls once a second for up to 200 seconds for the result window.
			for (int i = 0; i < 200 && Find("WindowResult") == null; i++)
				Run("wait 1");
			Assert.Empty(Find("WindowResult/Teams").GetComponentsInChildren<CyreLor.UI.ItemTeamPlayer>());
			Assert.True(StaticType.Profile.Instance<IProfile>().Credits > 0);
			Run("wait 61");
			Assert.Equal("lev_base", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void The_spawner_brings_bots_onto_a_way_and_they_patrol_its_points()
		{
			ToBattle(2);
			Transform bot = Bot();
			// The bot must appear within 0.5 units of the first point of its way.
			Assert.True(Vector3.Distance(new Vector3(10, 0, 15), bot.position) < 0.5f);
			float nearest = float.MaxValue;
			// Keeps the smallest distance over 40 samples half a second apart, so passing the far
			// point at any one sample is enough.
			for (int i = 0; i < 40; i++, Run("wait 0.5"))
				nearest = Mathf.Min(nearest, Vector3.Distance(bot.position, new Vector3(10, 0, -15)));
			Assert.True(nearest < 1f);
		}

		[Fact]
		public void A_medkit_taken_at_full_health_leaves_it_full_the_gate_opens_on_the_use_key_an_ammo_box_and_a_rage_bonus_buff_the_weapon()
		{
			GameObject unit = ToBattle(2);
			Clamper hp = unit.GetComponent<HitPointsSystem>().HitPoints;
			// One shot and a reload bring the reserve to 9 before the ammo box is reached.
			Fire();
			Run("hold R");
			Run("frames 1");
			Run("release R");
			Run("wait 1.1");
			Walk("Horizontal", -1, 1.5f);
			Assert.Null(GameObject.Find("medkit"));
			Run("wait 2.1");
			// The medkit was taken, yet hit points stay at 100.
			Assert.Equal(100f, hp.current);

			Run("key E");
			Assert.NotNull(Find("WindowBattleMenu/Resume"));
			Run("click WindowBattleMenu/Resume");

			// The settings are read once and checked again after walking, so the ammo box must
			// raise this same reserve from 9 to 10.
			Settings rifle = Weapon(unit).SettingsContainer.GetSettings();
			Assert.Equal(9f, rifle[SettingName.Ammunition].current);
			Walk("Vertical", 1, 2);
			Assert.Equal(10f, rifle[SettingName.Ammunition].current);
			Walk("Vertical", 1, 2);
			// The rage bonus raises damage to 30, and 5 seconds later it is back to 20.
			Assert.Equal(30f, Weapon(unit).SettingsContainer.GetSetting(SettingName.Damage).current);
			Run("wait 5");
			Assert.Equal(20f, Weapon(unit).SettingsContainer.GetSetting(SettingName.Damage).current);
		}

		[Fact]
		public void A_pick_up_past_the_inventory_weight_limit_is_refused()
		{
			GameObject unit = ToBattle(2);
			Walk("Vertical", -1, 3.5f);
			Assert.Equal("pistol", ((Component)Weapon(unit)).name);
			GameObject bazooka = GameObject.Find("bazooka");
			// The bazooka still has no parent and its collider stays enabled, so it was not picked
			// up.
			Assert.Null(bazooka.transform.parent);
			Assert.True(bazooka.GetComponent<Collider>().enabled);
		}
	}
}
