using System;
using System.IO;
using BugAcademy;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BugAcademy.Tests
{
	/// <summary>
	/// Base of every test: the engine's objects and the game's static state start clean, files go to a
	/// temporary persistentDataPath and Random is seeded.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		const string dataPathVariable = "BUGACADEMY_DATA_PATH";

		protected readonly string dataPath;
		private readonly string previousDataPath;

		protected GameTest()
		{
			dataPath = Path.Combine(Path.GetTempPath(), "bugacademy-tests", Guid.NewGuid().ToString("N"));
			previousDataPath = Environment.GetEnvironmentVariable(dataPathVariable);
			Environment.SetEnvironmentVariable(dataPathVariable, dataPath);
			EngineLoop.Reset();
			UnityEngine.Random.InitState(1);
			Scene.paused = false;
			LevelProgress.currentLevelProgress = null;
			GameProgress.Reset();
			LocalizationManager.instance.language = LocalizationManager.Language.English;
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			if (Directory.Exists(dataPath))
				Directory.Delete(dataPath, true);
			Environment.SetEnvironmentVariable(dataPathVariable, previousDataPath);
		}

		/// <summary>A new GameObject holding a T, as a scene would.</summary>
		protected static T Add<T>(string name = null, Transform parent = null) where T : Component
		{
			GameObject gameObject = new GameObject(name ?? typeof(T).Name);
			if (parent != null)
				gameObject.transform.SetParent(parent, false);
			return gameObject.AddComponent<T>();
		}

		protected static void Step(int frames = 1, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < frames; i++)
				EngineLoop.Step(deltaTime);
		}

		protected static void StepSeconds(float seconds, float deltaTime = 1f / 60f)
		{
			Step(Mathf.CeilToInt(seconds / deltaTime), deltaTime);
		}

		/// <summary>What was logged as errors while action ran: the engine logs an exception thrown in a message and goes on.</summary>
		protected static string Errors(Action action)
		{
			TextWriter stderr = Console.Error;
			StringWriter errors = new StringWriter();
			Console.SetError(errors);
			try { action(); }
			finally { Console.SetError(stderr); }
			return errors.ToString();
		}
	}
}
