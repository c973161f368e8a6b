/*
 * Plays the tank game through Run commands: signing in, going to battle, moving the first-person
 * unit, and using the battle menu and cursor keys. SignIn types a login and a fixed password.
 * ToBattle boots, signs in, enters battle and returns the spawned tank that the movement tests
 * start from. Network state is read from PhotonNetwork and the active scene from SceneManager.
 */
using CyreLor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PanzersTests : Start
	{
		static GameObject Find(string path) => UnityEngine.EventSystems.UIInteraction.FindByPath(path);

		static void SignIn(string login)
		{
			Run("click WindowLogin/Login");
			Run("type " + login);
			Run("click WindowLogin/Password");
			Run("type secret");
			Run("click WindowLogin/SignIn");
		}

		static GameObject ToBattle()
		{
			Boot("panzers");
			Run("wait 1");
			SignIn("pilot");
			Run("click WindowMain/ToBattle");
			Run("wait 1");
			return GameObject.Find("PanzersTank(Clone)");
		}

		[Fact]
		public void A_login_of_three_characters_signs_in_and_signs_in_by_itself_next_start()
		{
			Boot("panzers");
			Run("wait 1");
			SignIn("ab");
			// A two-character login leaves SignIn not interactable and the main window absent. A
			// third character lets the sign-in through, and the 11-second wait saves the login so
			// the next start skips the login window.
			Assert.False(Find("WindowLogin/SignIn").GetComponent<Button>().interactable);
			Assert.Null(Find("WindowMain"));

			Run("click WindowLogin/Login");
			Run("type c");
			Run("click WindowLogin/SignIn");
			Assert.NotNull(Find("WindowMain/ToBattle"));
			Run("wait 11");

			Restart("panzers");
			Run("wait 2");
			Assert.Null(Find("WindowLogin"));
			Assert.NotNull(Find("WindowMain/ToBattle"));
			Assert.Equal("abc", ReferenceType.Strings.GetData<DataString>("strings.login").Value);
		}

		[Fact]
		public void To_battle_loads_the_chosen_map_with_a_tip_joins_its_room_and_spawns_this_players_unit()
		{
			Boot("panzers");
			Run("wait 1");
			SignIn("pilot");
			Run("click WindowMain/Maps");
			// Map items are picked by suffix; after picking #1 then #3, the first ItemMap's toggle
			// is off.
			Run("click ItemMap(Clone)#1");
			Run("click ItemMap(Clone)#3");
			Assert.False(Find("ItemMap(Clone)").GetComponent<Toggle>().isOn);
			Run("click WindowMode/Back");

			// The first click on ToBattle is accepted and an immediate second one is refused.
			// Frames then run, at most 50, until the hills scene is active, while the loading
			// window shows a tip and 100%.
			Assert.True(UnityEngine.EventSystems.UIInteraction.Click(Find("WindowMain/ToBattle")));
			Assert.False(UnityEngine.EventSystems.UIInteraction.Click(Find("WindowMain/ToBattle")));
			for (int i = 0; i < 50 && SceneManager.GetActiveScene().name != "panzers_hills"; i++)
				Run("frames 1");
			Assert.NotEmpty(Find("WindowLoading/Tip").GetComponent<Text>().text);
			Assert.Equal("100%", Find("WindowLoading/Percent").GetComponent<Text>().text);
			Run("wait 1");

			Assert.Equal("panzers_hills", SceneManager.GetActiveScene().name);
			Assert.Equal("room_panzers_hills", PhotonNetwork.room.Name);
			Assert.True(PhotonNetwork.isMasterClient);
			GameObject unit = GameObject.Find("PanzersTank(Clone)");
			Assert.True(unit.GetComponent<PhotonView>().isMine);
			// The player's own tank appears at x = -15 in the room named after the scene, with
			// this client as master.
			Assert.Equal(-15f, unit.transform.position.x);
			Assert.NotNull(Find("WindowHud"));
			Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		}

		[Fact]
		public void The_unit_moves_on_the_axes_where_the_first_person_camera_looks()
		{
			Vector3 start = ToBattle().transform.position;
			Transform view = GameObject.Find("PanzersTank(Clone)/View").transform;

			// 450 on Mouse X turns the view 90 degrees. One second of Vertical at 1 then moves
			// about 2 units along x, the direction the view now faces. A large negative Mouse Y
			// stops the pitch at 85 degrees.
			Run("axis Mouse X 450");
			Run("axis Mouse X 0");
			Assert.Equal(90f, view.localEulerAngles.y, 0);
			Run("axis Vertical 1");
			Run("wait 1");
			Run("axis Vertical 0");
			Vector3 moved = GameObject.Find("PanzersTank(Clone)").transform.position - start;
			Assert.Equal(2f, moved.x, 1);
			Assert.Equal(0f, moved.z, 1);

			Run("axis Mouse Y -5000");
			Assert.Equal(85f, view.localEulerAngles.x, 2);
		}

		[Fact]
		public void The_battle_menu_pauses_resumes_and_leaves_for_the_base_with_the_cursor_freed_and_locked()
		{
			ToBattle();
			// Escape opens the battle menu and frees the cursor, and Resume locks it again.
			Run("key Escape");
			Assert.NotNull(Find("WindowBattleMenu/Resume"));
			Assert.NotEqual(CursorLockMode.Locked, Cursor.lockState);
			Run("click WindowBattleMenu/Resume");
			Assert.NotNull(Find("WindowHud"));
			Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

			Run("click WindowHud/Pause");
			Run("click WindowBattleMenu/ToBase");
			// No in the exit dialog keeps the menu open. Yes leaves for lev_base disconnected,
			// with the cursor visible, and Tab there does not lock it.
			Run("click WindowApplyExit/No");
			Assert.NotNull(Find("WindowBattleMenu/ToBase"));
			Run("click WindowBattleMenu/ToBase");
			Run("click WindowApplyExit/Yes");
			Run("wait 1");

			Assert.Equal("lev_base", SceneManager.GetActiveScene().name);
			Assert.False(PhotonNetwork.connected);
			Assert.NotNull(Find("WindowMain/ToBattle"));
			Assert.True(Cursor.visible);
			Run("key Tab");
			Assert.NotEqual(CursorLockMode.Locked, Cursor.lockState);
		}

		[Fact]
		public void The_cursor_key_frees_the_cursor_in_battle_while_held()
		{
			ToBattle();
			// The cursor is visible only while LeftAlt is held; releasing the key locks and hides
			// it again.
			Run("hold LeftAlt");
			Assert.True(Cursor.visible);
			Run("release LeftAlt");
			Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
			Assert.False(Cursor.visible);
		}
	}
}
