// Stand-in for UnityEngine.GameObject (engine core): components (AddComponent runs Awake/OnEnable when active),
// GetComponent* lookups, SetActive with OnEnable/OnDisable down the hierarchy (Awake deferred until first active),
// SendMessage, layer/tag, and the hierarchy's destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[ThreadStatic] internal static GameObject s_constructing;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		Transform m_transform;

		/// <summary>
		/// Any integer is stored here; Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted here; Unity rejects a tag that is not defined in the project's
		/// tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object", false)
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			if (components != null)
				foreach (Type t in components)
					if (!typeof(Transform).IsAssignableFrom(t))
						AddComponent(t);
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			m_transform = (Transform)CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
			EngineLoop.s_gameObjects.Add(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed)
					return false;
				Transform p = m_transform.m_parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
				return;
			m_activeSelf = value;
			PropagateActivation(true);
		}

		/// <summary>Brings Awake/OnEnable/OnDisable of this subtree in line with its current active state.</summary>
		internal void PropagateActivation(bool recurse)
		{
			if (m_destroyed)
				return;
			foreach (Component c in m_components.ToArray())
			{
				if (!IsAlive(c) || c.gameObject != this)
					continue;
				if (activeInHierarchy)
					c.RunAwake();
				if (c is Behaviour b)
					b.UpdateEnabledState();
				if (!activeInHierarchy && c is MonoBehaviour mb)
					mb.StopAllCoroutines();
			}
			if (recurse)
				foreach (Transform child in m_transform.m_children.ToArray())
					child.gameObject.PropagateActivation(true);
		}

		// ---------------- components ----------------

		internal Component CreateComponent(Type type)
		{
			GameObject previous = s_constructing;
			s_constructing = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				s_constructing = previous;
			}
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed)
				return null;
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
				{
					Transform old = m_transform;
					RectTransform rt = (RectTransform)CreateComponent(typeof(RectTransform));
					m_components.Remove(rt);
					m_components[m_components.IndexOf(old)] = rt;
					rt.TakeOver(old);
					old.m_destroyed = true;
					m_transform = rt;
					return rt;
				}
				return componentType.IsInstanceOfType(m_transform) ? m_transform : null;
			}
			// Only RequireComponent is honoured here; Unity also refuses a second component of a
			// type marked DisallowMultipleComponent, which this stub adds anyway.
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null)
					AddComponent(rc.m_Type0);
			Component c = CreateComponent(componentType);
			if (activeInHierarchy)
			{
				c.RunAwake();
				if (c is Behaviour b && IsAlive(c))
					b.UpdateEnabledState();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T t && IsAlive(c))
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && IsAlive(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t && IsAlive(c))
					list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return default(T);
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in m_transform.m_children)
			{
				found = child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_transform.m_children)
				child.gameObject.CollectInChildren(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentInParent<T>(false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		// ---------------- messages ----------------

		/// <summary>Calls the named method on every MonoBehaviour of this (active) object, enabled or not, as physics messages are sent.</summary>
		public void SendMessage(string methodName)
		{
			Send(methodName, null, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, value, true);
		}

		void Send(string methodName, object value, bool hasArg)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb && IsAlive(mb))
					received |= Messages.Call(mb, methodName, value, hasArg);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---------------- destruction ----------------

		internal void DestroyTree()
		{
			if (m_destroyed)
				return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			foreach (GameObject go in tree)
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is Behaviour b)
						b.SendDisable();
					if (c is MonoBehaviour mb)
						mb.StopAllCoroutines();
				}
			foreach (GameObject go in tree)
				foreach (Component c in go.m_components.ToArray())
					if (c.m_awoken && !c.m_destroyed && c is MonoBehaviour)
						Messages.Call(c, "OnDestroy");
			if (m_transform.m_parent != null)
				m_transform.m_parent.m_children.Remove(m_transform);
			EngineLoop.s_gameObjects.RemoveAll(g => tree.Contains(g));
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_components)
					c.m_destroyed = true;
				go.m_destroyed = true;
			}
		}

		void CollectTree(List<GameObject> tree)
		{
			tree.Add(this);
			foreach (Transform child in m_transform.m_children)
				child.gameObject.CollectTree(tree);
		}
	}
}
