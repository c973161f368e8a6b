using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>
	/// Does Unity's part and no more: loads the game's boot scene and runs the frame loop, on commands read one a line
	/// (and, in place of the download server, installs the shipped asset bundles).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string[] scenes = args.Length > 0 ? Scenes(args[0]) : null;
			if (scenes == null)
			{
				Console.Error.WriteLine("usage: Host GAME   (GAME: " + string.Join(", ", Builds().Properties().Select(p => p.Name)) + ")");
				return 2;
			}
			InstallBundles();
			Start(scenes);
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				if (!Run(line)) break;
			}
			if (!Engine.QuitRequested) Application.Quit();
			return 0;
		}

		static JObject Builds() => JObject.Parse(File.ReadAllText(System.IO.Path.Combine(SceneManager.Root, "builds.json")));

		/// <summary>A game's scenes in build order (Assets/Scenes/builds.json), or null for an unknown game.</summary>
		public static string[] Scenes(string game) => Builds()[game]?.ToObject<string[]>();

		/// <summary>
		/// The asset bundles a device keeps from the games' download server, which is not rebuilt: the bundles that ship in
		/// StreamingAssets are put where the games read downloaded ones (persistentDataPath/assetbundles), unless there already.
		/// </summary>
		public static void InstallBundles()
		{
			string folder = System.IO.Path.Combine(Application.persistentDataPath, "assetbundles");
			Directory.CreateDirectory(folder);
			foreach (string bundle in Directory.GetFiles(Application.streamingAssetsPath))
			{
				string installed = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(bundle));
				if (!File.Exists(installed)) File.Copy(bundle, installed);
			}
		}

		/// <summary>The build's scenes (index 0 is the boot scene): loads the first and wakes it.</summary>
		public static void Start(string[] scenes)
		{
			SceneManager.SetBuildScenes(scenes);
			SceneManager.LoadScene(0);
			Engine.Frame();
		}

		/// <summary>Game time a click or a drag takes (a button's press animation plays in it).</summary>
		const float TapTime = 0.3f;

		/// <summary>Runs one command; false when the run ends.</summary>
		public static bool Run(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			string argument = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait":
					Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
					break;
				case "frames":
					Engine.Frames(int.Parse(argument));
					break;
				case "key":
					Input.Tap(Key(argument));
					Engine.Frames(2);
					break;
				case "hold":
					Input.Press(Key(argument));
					Engine.Frame();
					break;
				case "release":
					Input.Release(Key(argument));
					Engine.Frame();
					break;
				case "axis":
					int space = argument.LastIndexOf(' ');
					Input.SetAxis(argument.Substring(0, space), float.Parse(argument.Substring(space + 1), CultureInfo.InvariantCulture));
					Engine.Frame();
					break;
				case "mouse":
					string[] position = argument.Split(' ');
					Input.mousePosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture));
					Engine.Frame();
					break;
				case "click":
					GameObject target = Find(argument);
					if (target != null && !UIInteraction.Click(target)) Console.WriteLine("nothing takes a click on " + argument);
					Engine.Run(TapTime);
					break;
				case "drag":
					string[] ends = argument.Split(' ');
					GameObject from = Find(ends[0]), to = ends.Length > 1 ? Find(ends[1]) : null;
					if (from != null && to != null && !UIInteraction.Drag(from, to)) Console.WriteLine("nothing takes a drag from " + ends[0]);
					Engine.Run(TapTime);
					break;
				case "type":
					if (!UIInteraction.Type(argument)) GUI.QueueText(argument);
					Engine.Frame();
					break;
				case "show":
					Console.WriteLine(argument.Length > 0 ? ShowObjects(argument) : Show());
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + parts[0] + " (wait, frames, key, hold, release, axis, mouse, click, drag, type, show, quit)");
					break;
			}
			return !Engine.QuitRequested;
		}

		static KeyCode Key(string name)
		{
			if (Enum.TryParse(name, true, out KeyCode key)) return key;
			Console.WriteLine("unknown key: " + name);
			return KeyCode.None;
		}

		static GameObject Find(string path)
		{
			GameObject found = UIInteraction.FindByPath(path);
			if (found == null) Console.WriteLine("no active object at " + path);
			return found;
		}

		/// <summary>Every active window, then every active UI element with its text and state, then every active audio source.</summary>
		public static string Show()
		{
			var lines = new List<string>();
			foreach (CyreLor.UI.Window window in UnityEngine.Object.FindObjectsOfType<CyreLor.UI.Window>())
				lines.Add("window " + Path(window.transform) + " (" + window.GetType().Name + ")");
			lines.Add(UIInteraction.Describe());
			foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
				lines.Add("audio " + Path(source.transform) + ": " + Audio(source));
			return string.Join(Environment.NewLine, lines);
		}

		/// <summary>The clip it last played, whether it still plays, its volume, and the values set on its output group's mixer.</summary>
		static string Audio(AudioSource source)
		{
			string text = (source.clip != null ? "clip \"" + source.clip.name + "\"" : "no clip") + (source.isPlaying ? " playing" : " stopped")
				+ (source.loop ? " loop" : "") + " volume=" + Number(source.volume);
			if (source.outputAudioMixerGroup != null)
				text += " group " + source.outputAudioMixerGroup.name + string.Concat(source.outputAudioMixerGroup.audioMixer.Values.Select(v => " " + v.Key + "=" + Number(v.Value)));
			return text;
		}

		static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

		/// <summary>The active scene objects with that tag, or else the one at that path, with their place and turn.</summary>
		public static string ShowObjects(string tagOrPath)
		{
			GameObject[] objects = GameObject.FindGameObjectsWithTag(tagOrPath);
			if (objects.Length == 0 && GameObject.Find(tagOrPath) is GameObject found) objects = new[] { found };
			if (objects.Length == 0) return "no active object tagged or at " + tagOrPath;
			return string.Join(Environment.NewLine, objects.Select(o => Path(o.transform) + " at " + o.transform.position + " turned " + o.transform.eulerAngles));
		}

		static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
