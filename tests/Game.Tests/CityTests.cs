/*
 * Drives the city scene through text commands passed to Run, and checks the pages, saved profile
 * and options, sounds, console cheats, queued page requests and log output that follow. Small
 * static helpers read state back for the assertions: the current page, whether an object exists
 * under Canvas/Base, header titles, saved bools and option values. Most tests begin at ToMainMenu,
 * which clicks Agree after a one-second wait. Tests about persistence change something, wait or
 * quit, then call Restart and read the values back.
 */
using System.Collections.Generic;
using System.IO;
using CyreLor;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CityTests : Start
	{
		/// <summary>
		/// Resolves the UI instance on each read, so every assert sees the page current at that
		/// moment.
		/// </summary>
		static Page CurrentPage => StaticType.UI.Instance<IUI>().CurrentPage;

		/// <summary>
		/// GameObject.Find returns only active objects, so false means the object is missing or
		/// inactive under Canvas/Base.
		/// </summary>
		static bool Shown(string path) => GameObject.Find("Canvas/Base/" + path) != null;

		static string Text(string path) => GameObject.Find("Canvas/Base/" + path).GetComponent<Text>().text;

		/// <summary>
		/// The title sits in the cloned ItemHeader under the window's Header, so only the window
		/// name varies.
		/// </summary>
		static string Header(string window) => GameObject.Find("Canvas/Base/" + window + "/Header/ItemHeader(Clone)/Title").GetComponent<TextMeshProUGUI>().text;

		/// <summary>
		/// Reads a DataBool from the Bools reference by its id, such as "bools.privacyPolicy".
		/// </summary>
		static bool Bool(string id) => ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, id).Value;

		static float Option(OptionType type) => StaticType.Options.Instance<IOptions>().GetValue(type);

		/// <summary>The first run up to the main menu: the privacy policy agreed.</summary>
		static void ToMainMenu()
		{
			Boot("city");
			// The first test shows the policy page is current once this wait has passed, so Agree
			// is only clicked after it.
			Run("wait 1");
			Run("click Agree");
		}

		[Fact]
		public void First_run_asks_for_the_privacy_policy_then_goes_on_to_the_main_menu()
		{
			Boot("city");
			Run("wait 1");
			Assert.Equal(Page.PrivatePolicy, CurrentPage);
			// Escape leaves the policy page current, so Agree is the way on.
			Run("key Escape");
			Assert.Equal(Page.PrivatePolicy, CurrentPage);

			Run("click Agree");

			Assert.Equal(Page.Base, CurrentPage);
			Assert.True(Shown("WindowMainMenu"));
		}

		[Fact]
		public void The_profile_saved_in_a_run_is_loaded_by_the_next()
		{
			ToMainMenu();
			// The run gets ten seconds before Restart, and the asserts after it expect the agreed
			// policy to come back from the saved profile.
			Run("wait 10");

			Restart("city");
			Run("wait 1");

			Assert.True(Bool("bools.privacyPolicy"));
			Assert.Equal(Page.Base, CurrentPage);
		}

		[Fact]
		public void Department_buttons_open_their_pages_and_Escape_or_Back_return_to_the_main_page()
		{
			ToMainMenu();

			Run("click Workers");
			Assert.Equal(Page.Workers, CurrentPage);
			// The department page shows its window and the page switcher, and the main panel and
			// menu are hidden while it is open.
			Assert.True(Shown("WindowWorkers") && Shown("DelPageSwitcher"));
			Assert.False(Shown("PanelMain") || Shown("WindowMainMenu"));
			Run("key Escape");
			Assert.True(Shown("PanelMain") && Shown("WindowMainMenu"));

			Run("click PR");
			// Back from PR returns to Base, as Escape does from Workers.
			Run("click Back");
			Assert.Equal(Page.Base, CurrentPage);
		}

		[Fact]
		public void Settings_apply_and_save_on_OK_revert_on_Cancel_and_load_back_next_run()
		{
			ToMainMenu();
			Run("click Settings");
			Run("click VideoTab");
			Run("click Quality/Dropdown(Clone)");
			Run("click Item 1: Low");
			// The quality level is applied as soon as it is chosen, before Ok is clicked.
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Run("click SoundTab");
			Run("click CommonSound/Slider(Clone)");
			// Typed into the focused slider; after Restart, CommonSound is expected to read 40.
			Run("type 40");
			Run("click Ok");
			Assert.Equal(Page.Base, CurrentPage);

			Run("click Settings");
			Run("click VideoTab");
			Run("click Quality/Dropdown(Clone)");
			Run("click Item 4: Very High");
			Run("click Cancel");
			// Cancel drops the unsaved Very High choice, and the level stays at the saved 1.
			Assert.Equal(1, QualitySettings.GetQualityLevel());

			Restart("city");
			Run("wait 1");
			// Options are read before Agree is clicked, so they load at start whether or not the
			// policy step is done.
			Assert.Equal(1f, Option(OptionType.Quality));
			Assert.Equal(40f, Option(OptionType.CommonSound));
			Run("click Agree");
			Run("click Settings");
			Run("click VideoTab");
			// The dropdown opens showing the loaded level 1, not a default.
			Assert.Equal(1, GameObject.Find("Canvas/Base/WindowSettings/VideoGroup/Quality/Dropdown(Clone)").GetComponent<Dropdown>().value);
		}

		[Fact]
		public void Exit_asks_first_No_returns_and_Yes_quits()
		{
			ToMainMenu();

			Run("click Exit");
			Assert.Equal(Page.ApplyExit, CurrentPage);
			Run("click No");
			Assert.True(Shown("WindowMainMenu"));
			// No only closes the question, and no quit is requested.
			Assert.False(Engine.QuitRequested);

			Run("click Exit");
			Run("click Yes");
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void What_changed_just_before_Yes_quits_is_there_at_the_next_start()
		{
			ToMainMenu();
			Run("click Settings");
			Run("click MusicToggle");
			Run("click Ok");
			Run("click Exit");
			// No wait comes between Ok, Exit and Yes, so the value checked after Restart must have
			// been written by the quit path.
			Run("click Yes");

			Restart("city");
			Run("wait 1");
			Assert.False(Bool("bools.settings.music"));
		}

		[Fact]
		public void The_console_runs_typed_cheats_walks_its_history_and_completes_from_hints()
		{
			ToMainMenu();
			// BackQuote opens the console; the second press near the end closes it.
			Run("key BackQuote");

			Run("type slomo 0.5");
			Run("key Return");
			Assert.Equal(0.5f, Time.timeScale);
			Run("type nope 3");
			Run("key Return");
			// An unknown cheat changes nothing, and timeScale stays 0.5.
			Assert.Equal(0.5f, Time.timeScale);
			Run("type slomo 2");
			Run("key Return");
			Assert.Equal(2f, Time.timeScale);

			Run("key UpArrow");
			Run("key UpArrow");
			Run("key UpArrow");
			Run("key Return");
			// Three UpArrow presses reach back to the "slomo 0.5" command, and Return runs it
			// again.
			Assert.Equal(0.5f, Time.timeScale);

			Run("type slo");
			Run("key Tab");
			Run("key Tab");
			Run("key Tab");
			Run("key Return");
			// "slo" is completed by three Tab presses; the completed command run with Return
			// leaves timeScale at 1, and the log must record the Slomo cheat.
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("Use cheat [Slomo]", ReadShared(System.IO.Path.Combine(Application.persistentDataPath, Application.productName + ".log")));

			// With the console closed, the typed "slomo 3" is not run, so timeScale stays 1.
			Run("key BackQuote");
			Run("type slomo 3");
			Run("key Return");
			Assert.Equal(1f, Time.timeScale);
		}

		static string ReadShared(string path)
		{
			// FileShare.ReadWrite lets this handle open the log while the game still holds it open
			// for writing.
			using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
				return new System.IO.StreamReader(stream).ReadToEnd();
		}

		[Fact]
		public void Sounds_play_on_clicks_and_windows_music_per_page_and_the_mute_toggles_are_saved()
		{
			// Played is shared static state, so it is cleared first and only this test's sounds
			// are checked.
			AudioSource.Played.Clear();
			ToMainMenu();
			Assert.Contains("menu", AudioSource.Played);
			// Kept here because the music toggle deactivates it, and GameObject.Find would no
			// longer find it.
			GameObject music = GameObject.Find("Music/Menu");
			// The asserted result of this sound request is the clip name the UI source holds
			// afterwards.
			StaticType.UI.Reaction(Message.SoundRequest, 13);
			Assert.Equal("open", GameObject.Find("Sounds/UI").GetComponent<AudioSource>().clip.name);

			Run("click Settings");
			Assert.Contains("click", AudioSource.Played);
			Assert.Contains("open", AudioSource.Played);
			Run("click MusicToggle");
			Run("click SoundToggle");
			// Both toggles take effect before Ok: the menu music object is deactivated and the UI
			// source volume drops to 0.
			Assert.False(music.activeSelf);
			Assert.Equal(0f, GameObject.Find("Sounds/UI").GetComponent<AudioSource>().volume);
			Run("click Ok");
			Assert.Contains("close", AudioSource.Played);
			Run("wait 10");

			Restart("city");
			Run("wait 1");
			Assert.False(Bool("bools.settings.sound") || Bool("bools.settings.music"));
			// After Restart with music off, the menu music object is not found as an active
			// object.
			Assert.Null(GameObject.Find("Music/Menu"));
		}

		[Fact]
		public void Headers_and_the_exit_question_show_the_texts_of_their_keys()
		{
			ToMainMenu();

			Run("click Workers");
			Assert.Equal("Workers", Header("WindowWorkers"));
			Run("click Back");
			Run("click Exit");
			Assert.Equal("Leave the game?", GameObject.Find("Canvas/Base/WindowApplyExit/Caption").GetComponent<Text>().text);
		}

		[Fact]
		public void The_office_department_builds_its_room_which_takes_a_click()
		{
			var log = new StringWriter();
			// Debug output goes to this writer so the click's log line can be searched; the
			// finally block puts Console.Out back even when an assert fails.
			Debug.Output = log;
			try
			{
				Boot("city");
				Run("wait 1");
				// The room object's name carries the prefix "(0)" before the room id, under the
				// department's object.
				Assert.NotNull(GameObject.Find("City/departments.office/(0)rooms.office").GetComponent<RoomView>());
				Assert.Single(ExtensionsBase.GetDatas<DataDepartments>(ReferenceType.Department).GetItem<DataDepartment>("departments.office").Rooms.Items);

				Run("click (0)rooms.office");
			}
			finally
			{
				Debug.Output = System.Console.Out;
			}
			Assert.Contains("Down on: (0)rooms.office", log.ToString());
		}

		[Fact]
		public void A_page_request_put_in_the_queue_waits_until_a_window_closes()
		{
			ToMainMenu();

			// The queued request for PR stays pending while Base is current, and the page switches
			// only after the Workers window is closed with Escape.
			StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, false, Page.PR);
			Run("wait 1");
			Assert.Equal(Page.Base, CurrentPage);
			Run("click Workers");
			Run("wait 1");
			Assert.True(Shown("WindowWorkers"));
			Run("key Escape");
			Run("wait 1");

			Assert.Equal(Page.PR, CurrentPage);
			Assert.True(Shown("WindowPR"));
			Assert.False(Shown("WindowWorkers"));
		}

		[Fact]
		public void A_saved_parameter_is_read_back_by_its_key_chain_on_the_next_run()
		{
			var saved = new SaveFloat(SaveKey.ItemOption, 7);
			// The float is stored under a key chain: ItemOption with 7, then OptionValue at depth.
			saved.SetDepth(new SaveFloat(SaveKey.OptionValue, 0f));
			saved.Value = 2.5f;
			saved.Save();

			Restart("city");
			var other = new SaveFloat(SaveKey.ItemOption, 8);
			other.SetDepth(new SaveFloat(SaveKey.OptionValue, 0f));
			var loaded = new SaveFloat(SaveKey.ItemOption, 7);
			loaded.SetDepth(new SaveFloat(SaveKey.OptionValue, 0f));

			Assert.Equal(2.5f, loaded.Load(1f));
			// The key built with 8 instead of 7 finds nothing and returns the given default 1.
			Assert.Equal(1f, other.Load(1f));
		}

		[Fact]
		public void Announcements_warnings_and_tips_carry_their_texts_for_a_while()
		{
			var tips = new List<ITipEntity>();
			ToMainMenu();
			// The listener collects the tips the UI sends back as SendTip.
			StaticType.UI.AddSubscriber(new Listener(tips));

			StaticType.UI.Reaction(Message.Annoncement, "iWelcome");
			StaticType.UI.Reaction(Message.ShowWarning, "No room left", 1);
			StaticType.UI.Reaction(Message.GetTip, true);
			Assert.Equal("Welcome to the office", GameObject.Find("Canvas/Base/WindowAnnoncement/Label").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("No room left", GameObject.Find("Canvas/Base/PanelWarning/Panel/Text").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("Click a room to look inside", tips[0].Title.Translate());

			Run("wait 1.1");
			// The warning raised with 1 is gone after 1.1 seconds, while the announcement stays
			// until a further 2 seconds have passed.
			Assert.False(Shown("PanelWarning/Panel"));
			Assert.True(Shown("WindowAnnoncement"));
			Run("wait 2");
			Assert.False(Shown("WindowAnnoncement"));
		}

		/// <summary>
		/// A subscriber that records only the tip carried as the first parameter of SendTip and
		/// ignores all other messages.
		/// </summary>
		class Listener : ISubscriber
		{
			readonly List<ITipEntity> tips;
			public Listener(List<ITipEntity> tips) => this.tips = tips;
			public string Description { get; set; }
			public void Reaction(Message message, params object[] parameters)
			{
				if (message == Message.SendTip) tips.Add(parameters.Get<ITipEntity>(0));
			}
		}
	}
}
