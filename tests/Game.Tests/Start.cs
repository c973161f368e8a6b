using System;
using System.IO;
using CyreLor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts from nothing: no objects, game time 0, a fresh persistentDataPath.
	/// </summary>
	public abstract class Start : IDisposable
	{
		/// <summary>
		/// Each test gets its own GUID data folder, so saved data from one test never reaches
		/// another.
		/// </summary>
		protected Start()
		{
			Engine.Reset();
			Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		}

		/// <summary>Starts a game the way the host does (its boot scene), on this test's data folder.</summary>
		protected static void Boot(string game)
		{
			Host.Program.Start(Host.Program.Scenes(game));
		}

		/// <summary>A command of the start (wait, key, click, type, show...).</summary>
		protected static void Run(string command) => Host.Program.Run(command);

		/// <summary>Stops this run's objects (OnDestroy saves) and starts the game again on the same data.</summary>
		protected static void Restart(string game)
		{
			// The data path is left unchanged, so the new start reads back what this run saved.
			Engine.Reset();
			Boot(game);
		}

		public virtual void Dispose()
		{
			Engine.Reset();
		}
	}
}
