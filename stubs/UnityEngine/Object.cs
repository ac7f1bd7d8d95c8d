// Stand-in for UnityEngine.Object and UnityEngine.ScriptableObject (engine core): object identity, Unity's
// destroyed-equals-null rule, deferred Destroy / DestroyImmediate, Instantiate (hierarchy copy with inner references
// re-pointed to the copies), FindObjectOfType(s) and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_instanceId;
		internal bool m_destroyed;
		internal bool m_destroyPending;
		internal string m_name = "";

		public Object()
		{
			m_instanceId = --s_nextId;
		}

		public string name
		{
			get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
			set
			{
				if (this is Component c && c.m_gameObject != null)
					c.m_gameObject.m_name = value ?? "";
				else
					m_name = value ?? "";
			}
		}

		internal static bool IsAlive(Object o)
		{
			return (object)o != null && !o.m_destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = IsAlive(x), yAlive = IsAlive(y);
			if (!xAlive && !yAlive)
				return true;
			return ReferenceEquals(x, y) && xAlive;
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
				return this == o;
			return other == null && !IsAlive(this);
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// ---------------- Destroy ----------------

		/// <summary>Destroys at the end of the current frame (OnDisable, OnDestroy), or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsAlive(obj) || obj.m_destroyPending)
				return;
			if (t > 0f)
			{
				EngineLoop.s_delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			obj.m_destroyPending = true;
			EngineLoop.s_pendingDestroys.Add(obj);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, so any live object is destroyed. Unity
		/// refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!IsAlive(obj))
				return;
			if (obj is GameObject go)
				go.DestroyTree();
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
					return;
				}
				c.DestroyComponent();
			}
			else
				obj.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		// ---------------- Find ----------------

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> result = new List<T>();
			foreach (Object o in FindAll(typeof(T)))
				result.Add((T)o);
			return result.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type))
				return o;
			return null;
		}

		static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in EngineLoop.s_gameObjects.ToArray())
			{
				if (!IsAlive(go) || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_components.ToArray())
					if (IsAlive(c) && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// ---------------- Instantiate ----------------

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, false, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, true, position, rotation);
		}

		static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!IsAlive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject rootOriginal = original as GameObject ?? (original as Component)?.gameObject;
			if (rootOriginal == null)
				return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(rootOriginal, map);
			copy.name = rootOriginal.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, 0);
			if (parent != null)
				copy.transform.SetParentRaw(parent, worldStays);
			if (setPose)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			copy.PropagateActivation(true);
			return map[original];
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name, original.transform is RectTransform);
			copy.m_activeSelf = original.m_activeSelf;
			copy.layer = original.layer;
			copy.tag = original.tag;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.CopyLocalFrom(original.transform);
			foreach (Component c in original.m_components)
			{
				if (c is Transform || !IsAlive(c))
					continue;
				Component cc = copy.CreateComponent(c.GetType());
				if (c is Behaviour b)
					((Behaviour)cc).m_enabled = b.m_enabled;
				map[c] = cc;
			}
			foreach (Transform child in original.transform.m_children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentRaw(copy.transform, false);
			}
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
					break;
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized)
						continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType, 0)))
						continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, engine, depth));
				}
			}
		}

		static bool IsSerializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
				return true;
			if (depth > 1)
				return false;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0], depth + 1);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out Object c) ? c : o;
			// The copy gets a newly constructed event of the same type, so the original event's
			// persistent listeners are not carried over. Unity's Instantiate copies an event's
			// serialized persistent calls to the clone.
			if (v is UnityEventBase)
				return Activator.CreateInstance(v.GetType(), true);
			if (v is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CloneValue(a.GetValue(i), map, engine, depth + 1), i);
				return na;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src)
					nl.Add(CloneValue(e, map, engine, depth + 1));
				return nl;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary src = (IDictionary)v;
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in src)
					nd[CloneValue(e.Key, map, engine, depth + 1)] = CloneValue(e.Value, map, engine, depth + 1);
				return nd;
			}
			if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(t))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null)
					n = ctor.Invoke(null);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)original.MemberwiseClone();
			copy.m_instanceId = --s_nextId;
			copy.m_destroyPending = false;
			copy.name = original.name + "(Clone)";
			// After the memberwise copy, only fields holding an array, List or Dictionary get new
			// collections. Any other reference, including an instance of a [Serializable] class,
			// stays shared between the original and the copy, whereas Unity's Instantiate gives
			// the copy its own serialized instances.
			for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(copy);
					Type vt = v?.GetType();
					if (v is Array || (vt != null && vt.IsGenericType && (vt.GetGenericTypeDefinition() == typeof(List<>) || vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))))
						f.SetValue(copy, CloneValue(v, new Dictionary<Object, Object>(), true, 0));
				}
			return copy;
		}
	}

	/// <summary>A data object that is not attached to a GameObject.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
	}
}
