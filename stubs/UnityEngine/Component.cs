// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine core): the component side of the object
// model, enabled with OnEnable/OnDisable, coroutines, and the reflection-based message calls (Awake, Start, Update...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public Component()
		{
			m_gameObject = GameObject.s_constructing;
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject?.transform; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>(false);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}

		internal void RunAwake()
		{
			if (m_awoken)
				return;
			m_awoken = true;
			if (this is MonoBehaviour)
				Messages.Call(this, "Awake");
		}

		internal void DestroyComponent()
		{
			if (m_destroyed)
				return;
			if (this is Behaviour b)
				b.SendDisable();
			if (this is MonoBehaviour mb)
				mb.StopAllCoroutines();
			if (m_awoken && this is MonoBehaviour)
				Messages.Call(this, "OnDestroy");
			m_gameObject?.m_components.Remove(this);
			m_destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_enableSent;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				UpdateEnabledState();
			}
		}

		internal void UpdateEnabledState()
		{
			bool should = m_awoken && m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy;
			if (should == m_enableSent)
				return;
			m_enableSent = should;
			if (this is MonoBehaviour)
				Messages.Call(this, should ? "OnEnable" : "OnDisable");
		}

		internal void SendDisable()
		{
			if (!m_enableSent)
				return;
			m_enableSent = false;
			if (this is MonoBehaviour)
				Messages.Call(this, "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			m_coroutines.Add(co);
			EngineLoop.s_coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_coroutines.ToArray())
				co.Stop();
		}
	}

	/// <summary>Finds and calls Unity messages by name (any access, most-derived declaration).</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			if (s_cache.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			found = Array.Empty<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				List<MethodInfo> level = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1)
						level.Add(m);
				if (level.Count > 0)
				{
					found = level.ToArray();
					break;
				}
			}
			s_cache[(type, name)] = found;
			return found;
		}

		internal static bool Call(object target, string name)
		{
			return Call(target, name, null, false);
		}

		internal static bool Call(object target, string name, object arg, bool hasArg)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo pick = null;
			object[] args = null;
			if (hasArg)
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
					{
						pick = m;
						args = new[] { arg };
					}
				}
			if (pick == null)
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 0)
						pick = m;
			if (pick == null)
				return false;
			try
			{
				object result = pick.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				// Any message that returns an IEnumerator is started as a coroutine here,
				// including Update, LateUpdate and FixedUpdate; Unity does this only for messages
				// such as Start and reports an error for the per-frame ones.
				if (result is IEnumerator routine && target is MonoBehaviour mb)
					mb.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}
	}
}
