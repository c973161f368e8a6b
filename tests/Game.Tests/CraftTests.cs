/*
 * Drives the craft scene with pointer, key and axis commands, and checks where cubes are placed or
 * removed, how the level and camera move, and how asset bundles, weapon and pick-up storages and
 * the editor settings asset load. Placement is read back by cube name and position; camera changes
 * are read from the rig's transforms. Bundle tests differ only in whether InstallBundles runs
 * before Boot.
 */
using System.IO;
using System.Linq;
using CyreLor;
using CyreLor.EDITOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class CraftTests : Start
	{
		/// <summary>
		/// Cube objects are tagged "Cube" and named by their full path, such as
		/// "Craft/Cubes/Stone", which is compared whole.
		/// </summary>
		static Vector3[] Cubes(string name) => GameObject.FindGameObjectsWithTag("Cube").Where(c => c.name == name).Select(c => c.transform.position).ToArray();

		/// <summary>
		/// Moves the pointer to the screen point first, so the Mouse0 press lands there.
		/// </summary>
		static void ClickField(int x, int y)
		{
			Run($"mouse {x} {y}");
			Run("key Mouse0");
		}

		static void BootWithBundle()
		{
			// Installs the bundle files before Boot, so they exist when the game starts; without
			// this the loader returns null.
			Host.Program.InstallBundles();
			Boot("craft");
			Run("wait 1");
		}

		[Fact]
		public void Builds_with_the_chosen_cube_on_the_clicked_cell_moves_the_level_and_turns_the_camera()
		{
			Boot("craft");
			Run("wait 1");
			// This click comes before any cube is chosen and places Grass at (0, 0, -1).
			ClickField(1000, 500);
			Run("click PanelCubes/ItemCube(Clone)#2");
			// With the ItemCube clone marked #2 chosen, the next click places Stone at (-4, 0,
			// -5).
			ClickField(700, 300);
			Assert.Equal(new[] { new Vector3(0, 0, -1) }, Cubes("Craft/Cubes/Grass"));
			Assert.Equal(new[] { new Vector3(-4, 0, -5) }, Cubes("Craft/Cubes/Stone"));

			ClickField(700, 300);
			// Clicking the same cell again removes the stone that was placed there.
			Assert.Empty(Cubes("Craft/Cubes/Stone"));

			Run("key RightArrow");
			Run("wait 1");
			ClickField(1300, 500);
			// RightArrow raises the field to y = 1, and the next cube is placed at that height.
			Assert.Equal(1f, GameObject.FindWithTag("Field").transform.position.y);
			Assert.Equal(new[] { new Vector3(5, 1, -1) }, Cubes("Craft/Cubes/Stone"));

			Transform camera = GameObject.Find("CameraRig/Swipe/Camera").transform;
			Run("axis Mouse ScrollWheel 5");
			// A scroll of 5 leaves the camera at a local z of -10.
			Assert.Equal(-10f, camera.localPosition.z, 3);
			Run("hold Mouse0");
			Run("mouse 1100 500");
			Run("release Mouse0");
			Assert.Equal(320f, GameObject.Find("CameraRig").transform.eulerAngles.y, 3);
			// The drag turns the rig to 320 degrees and places no cube.
			Assert.Single(Cubes("Craft/Cubes/Stone"));
		}

		[Fact]
		public void A_click_on_empty_space_or_off_the_field_area_places_nothing()
		{
			Boot("craft");
			Run("wait 1");
			ClickField(1000, 880);
			ClickField(100, 500);
			Assert.Empty(GameObject.FindGameObjectsWithTag("Cube"));
		}

		[Fact]
		public void A_local_bundle_file_loads_and_its_scene_loads_on_request()
		{
			BootWithBundle();
			var loader = StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>();
			// The bundle holds a single scene path, the craft scene itself.
			Assert.Equal(new[] { "Assets/CyreLor/_Scenes/craft.unity" }, loader.GetAllScenesPath(AssetBundleType.Scenes));

			Scene started = SceneManager.GetActiveScene();
			StaticType.UI.Reaction(Message.LoadLevelRequest);
			Run("wait 0.1");
			Assert.NotEqual(started, SceneManager.GetActiveScene());
			// The request carries no path, yet it loads a new scene whose path matches the one
			// that was active.
			Assert.Equal("Assets/CyreLor/_Scenes/craft.unity", SceneManager.GetActiveScene().path);
		}

		[Fact]
		public void Without_the_bundle_file_nothing_loads_and_the_scene_stays()
		{
			Boot("craft");
			Run("wait 1");
			Assert.Null(StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().GetAllScenesPath(AssetBundleType.Scenes));

			Scene started = SceneManager.GetActiveScene();
			// Without the bundle the request is ignored, so the same Scene stays active.
			StaticType.SceneManager.Instance<ISceneManager>().Reaction(Message.LoadLevelRequest, "Assets/CyreLor/_Scenes/craft.unity");
			Run("wait 0.1");
			Assert.Equal(started, SceneManager.GetActiveScene());
			Assert.Equal("Assets/CyreLor/_Scenes/craft.unity", started.path);
		}

		[Fact]
		public void Storages_write_their_settings_at_start_and_read_them_back()
		{
			Boot("craft");
			Run("wait 1");
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "assetbundles/Weapons/json/weapons/rifle.json")));

			IWeaponData rifle = StaticType.WeaponStorage.Instance<IWeaponStorage>().GetSettings("rifle");
			IPickUpSettings medkit = StaticType.PickUpStorage.Instance<IPickUpStorage>().GetSettings("medkit");
			Assert.Equal(1, rifle.Id);
			Assert.Equal(10f, rifle.Settings[SettingName.Damage].current);
			Assert.Equal(ImpactType.Resource, medkit.Type);
			// A name with no stored settings returns null.
			Assert.Null(StaticType.WeaponStorage.Instance<IWeaponStorage>().GetSettings("bazooka"));
		}

		[Fact]
		public void The_editor_settings_asset_loads_its_fields_and_files()
		{
			// Loaded straight from Resources; this test does not call Boot.
			var settings = Resources.Load<EditorWindowSettings>("Craft/EditorWindowSettings");
			Assert.Equal(ReferenceType.Cubes, settings.Type);
			Assert.Equal(256, settings.Sizes["prefab"]);
			Assert.Equal("Resources path of the cube", settings.FieldSettings["prefab"].Hint);
			Assert.True(settings.Dictionaries[FileType.Localization].Data.ContainsKey("iGrass"));
		}
	}
}
