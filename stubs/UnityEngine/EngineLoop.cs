// Stand-in for the Unity player loop (engine core, the host's part): EngineLoop.Step runs one frame (Start, FixedUpdate
// with Physics.Simulate, Update, coroutines, LateUpdate, deferred destroys, scene activation); also UnityEngine.Time,
// Coroutine, YieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		internal static readonly List<Object> s_pendingDestroys = new List<Object>();
		internal static readonly List<KeyValuePair<Object, float>> s_delayedDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		/// <summary>Raised first in every Step.</summary>
		public static event Action frameStarted;

		/// <summary>Raised by Reset after every object is gone; static state of replacements clears here.</summary>
		public static event Action resetting;

		/// <summary>Runs one frame of deltaTime (unscaled) seconds.</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			Input.NextFrame();
			frameStarted?.Invoke();
			Time.Advance(deltaTime);

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.m_started && Live(mb))
				{
					mb.m_started = true;
					Messages.Call(mb, "Start");
				}

			// Fixed steps here catch up on all elapsed time, however long the frame was; Unity
			// limits the time simulated per frame to Time.maximumDeltaTime.
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-6)
			{
				float step = Time.fixedDeltaTime;
				Time.s_fixedTime += step;
				Time.s_inFixedStep = true;
				try
				{
					foreach (MonoBehaviour mb in Behaviours())
						if (mb.m_started && Live(mb))
							Messages.Call(mb, "FixedUpdate");
					if (Physics.autoSimulation)
						Physics.Simulate(step);
				}
				finally
				{
					Time.s_inFixedStep = false;
				}
			}

			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && Live(mb))
					Messages.Call(mb, "Update");

			RunCoroutines();

			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_started && Live(mb))
					Messages.Call(mb, "LateUpdate");

			for (int i = s_delayedDestroys.Count - 1; i >= 0; i--)
				if (Time.time >= s_delayedDestroys[i].Value)
				{
					Object o = s_delayedDestroys[i].Key;
					s_delayedDestroys.RemoveAt(i);
					Object.Destroy(o);
				}
			ProcessDestroys();
			SceneManager.ProcessPending();
		}

		/// <summary>Destroys every object at once, resets Time, scenes and engine settings, then raises resetting.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
				if (Object.IsAlive(go) && go.transform.m_parent == null)
					go.DestroyTree();
			s_gameObjects.Clear();
			s_pendingDestroys.Clear();
			s_delayedDestroys.Clear();
			s_coroutines.Clear();
			Time.Reset();
			SceneManager.Reset();
			Application.Reset();
			resetting?.Invoke();
		}

		static bool Live(MonoBehaviour mb)
		{
			return Object.IsAlive(mb) && mb.m_awoken && mb.m_enabled && mb.m_gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_gameObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is MonoBehaviour mb && mb.m_enabled)
							list.Add(mb);
			return list;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
					continue;
				if (!Object.IsAlive(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy)
					co.Stop();
				else if (co.Ready())
					co.Advance();
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		internal static void ProcessDestroys()
		{
			for (int pass = 0; pass < 100 && s_pendingDestroys.Count > 0; pass++)
			{
				Object[] batch = s_pendingDestroys.ToArray();
				s_pendingDestroys.Clear();
				foreach (Object o in batch)
				{
					o.m_destroyPending = false;
					Object.DestroyImmediate(o);
				}
			}
		}
	}

	public static class Time
	{
		internal static double s_time, s_fixedTime, s_levelLoadTime;
		internal static float s_deltaTime, s_unscaledDeltaTime;
		internal static bool s_inFixedStep;
		static float s_timeScale = 1f;

		/// <summary>Game time of this frame (the fixed step's time inside FixedUpdate).</summary>
		public static float time
		{
			get { return (float)(s_inFixedStep ? s_fixedTime : s_time); }
		}

		public static float deltaTime
		{
			get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; }
		}

		static float s_fixedDeltaTime = 0.02f;

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = Math.Max(0.0001f, value); }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = Math.Max(0f, value); }
		}

		public static float unscaledDeltaTime
		{
			get { return s_unscaledDeltaTime; }
		}

		public static int frameCount { get; private set; }

		public static float timeSinceLevelLoad
		{
			get { return (float)(s_time - s_levelLoadTime); }
		}

		internal static void Advance(float dt)
		{
			s_unscaledDeltaTime = dt;
			// The scaled step is used as given, with no upper limit; Unity clamps Time.deltaTime
			// to Time.maximumDeltaTime.
			s_deltaTime = dt * s_timeScale;
			s_time += s_deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			s_time = s_fixedTime = s_levelLoadTime = 0;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_inFixedStep = false;
			s_timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}

	public class YieldInstruction
	{
	}

	/// <summary>A scene load in progress; progress stops at 0.9 until allowSceneActivation.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string m_sceneName;

		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		object m_wait;
		int m_yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			m_done = true;
			m_stack.Clear();
			m_owner?.m_coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (Time.frameCount <= m_yieldFrame)
				return false;
			switch (m_wait)
			{
				case AsyncOperation op:
					return op.isDone;
				case Coroutine co:
					return co.m_done;
				default:
					return true;
			}
		}

		internal void Advance()
		{
			while (!m_done)
			{
				if (m_stack.Count == 0)
				{
					Stop();
					return;
				}
				IEnumerator top = m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_done)
					return;
				if (!moved)
				{
					m_stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					m_stack.Push(nested);
					continue;
				}
				m_wait = y;
				m_yieldFrame = Time.frameCount;
				return;
			}
		}
	}
}
