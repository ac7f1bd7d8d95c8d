// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene (engine core): one active scene at a time; a load
// destroys the current scene's objects (not DontDestroyOnLoad ones) at the end of the frame and makes the named scene
// active. No scene content is created: the caller builds the objects a scene would hold.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_name;

		internal Scene(string name)
		{
			m_name = name;
		}

		public string name
		{
			get { return m_name; }
		}
	}

	public static class SceneManager
	{
		const string DefaultScene = "Untitled";
		static Scene s_active = new Scene(DefaultScene);
		static readonly List<AsyncOperation> s_queue = new List<AsyncOperation>();

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		public static Scene GetSceneAt(int index)
		{
			if (index != 0)
				throw new ArgumentException("Invalid scene index " + index);
			return s_active;
		}

		/// <summary>Replaces the active scene at the end of the current frame.</summary>
		public static void LoadScene(string sceneName)
		{
			s_queue.Add(new AsyncOperation { m_sceneName = sceneName });
		}

		/// <summary>Loads in the background: progress reaches 0.9 after a frame and the scene activates once allowSceneActivation is set.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation { m_sceneName = sceneName };
			s_queue.Add(op);
			return op;
		}

		/// <summary>Called by the engine loop at the end of every frame.</summary>
		internal static void ProcessPending()
		{
			while (s_queue.Count > 0)
			{
				AsyncOperation op = s_queue[0];
				op.progress = 0.9f;
				if (!op.allowSceneActivation)
					return;
				s_queue.RemoveAt(0);
				foreach (GameObject go in EngineLoop.s_gameObjects.ToArray())
					if (Object.IsAlive(go) && go.transform.parent == null && !go.m_dontDestroyOnLoad)
						go.DestroyTree();
				EngineLoop.ProcessDestroys();
				s_active = new Scene(op.m_sceneName);
				Time.s_levelLoadTime = Time.s_time;
				op.progress = 1f;
				op.isDone = true;
			}
		}

		internal static void Reset()
		{
			s_active = new Scene(DefaultScene);
			s_queue.Clear();
		}
	}
}
