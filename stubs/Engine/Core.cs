// Stand-in for the Unity engine's Object, GameObject and Component: identity, hierarchy, lookup, messages, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.m_Name : m_Name; }
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>The game clones GameObjects only.</summary>
		public static Object Instantiate(Object original) { return Cloner.Clone((GameObject)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Engine.s_PendingDestroys.Add((obj, t > 0 ? Engine.s_Time + t : double.NegativeInfinity));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.m_DontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		/// <summary>Components of that type on active GameObjects, in creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.s_All.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform { gameObject = this };
			m_Components.Add(m_Transform);
			s_All.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.RefreshTree(this);
		}

		// Lookup over live objects, in creation order: active ones only, as the engine's. A name or an "a/b" path.
		public static GameObject Find(string name)
		{
			// A path with a leading slash never matches here, because its empty first part cannot
			// equal the name of any root's parent. Unity treats a leading slash as "search from
			// the root".
			string[] path = name.Split('/');
			foreach (GameObject go in s_All)
				if (go.activeInHierarchy && MatchesPath(go, path)) return go;
			return null;
		}

		static bool MatchesPath(GameObject go, string[] path)
		{
			Transform t = go.transform;
			for (int i = path.Length - 1; i >= 0; i--)
			{
				if (t == null || t.gameObject.m_Name != path[i]) return false;
				t = t.m_Parent;
			}
			return true;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, because it only compares strings,
		/// unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in s_All) if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return Walk().SelectMany(go => go.m_Components.OfType<T>()).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return Walk().SelectMany(go => go.m_Components.Where(type.IsInstanceOfType)).ToArray();
		}

		/// <summary>This object and its active descendants, depth first; nothing when this one is inactive.</summary>
		IEnumerable<GameObject> Walk()
		{
			if (!activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				foreach (GameObject go in child.gameObject.Walk()) yield return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			// Only the first type a RequireComponent names is added here. Unity adds each of the
			// up to three types the attribute can name.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = Attach(componentType);
			if (c is MonoBehaviour mb) Engine.Refresh(mb);
			return c;
		}

		/// <summary>A new component of that type on this object, not yet woken.</summary>
		internal Component Attach(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb) Engine.s_Behaviours.Add(mb);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
		}

		public void BroadcastMessage(string methodName)
		{
			bool received = false;
			foreach (GameObject go in Walk().ToList())
				if (go.activeInHierarchy) received |= Messages.Send(go, methodName, null);
			if (!received) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!", this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
	}

	/// <summary>Finds methods by name on a runtime type (private and inherited too) and calls them as the engine's messages.</summary>
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			if (s_Cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return s_Cache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls the method on every component of go; true when one had it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				MethodInfo[] methods = Find(c.GetType(), name);
				MethodInfo m = value != null
					? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
					: null;
				m = m ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods.FirstOrDefault();
				if (m == null) continue;
				received = true;
				Invoke(mb, m, value, false);
			}
			return received;
		}

		/// <summary>Calls m on mb (an IEnumerator result runs as a coroutine). Engine-driven calls log exceptions, others rethrow.</summary>
		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object value, bool logExceptions)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { value != null && pt.IsInstanceOfType(value) ? value : pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
			object result;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e)
			{
				if (!logExceptions) ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				Debug.LogError(e.InnerException);
				return;
			}
			if (result is IEnumerator routine) mb.StartCoroutine(routine);
		}

		/// <summary>Runs a lifecycle message if the type has it, logging exceptions as the engine does.</summary>
		internal static void Call(MonoBehaviour mb, string name, object value = null)
		{
			MethodInfo[] methods = Find(mb.GetType(), name);
			if (methods.Length > 0) Invoke(mb, methods[0], value, true);
		}
	}

	/// <summary>Deep copy of a GameObject hierarchy with references into it pointed at the copy.</summary>
	static class Cloner
	{
		static readonly HashSet<Type> s_EngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = Copy(original, null, map);
			root.m_Name = original.m_Name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			Engine.RefreshTree(root);
			return root;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.m_Name) { tag = src.tag, m_ActiveSelf = src.m_ActiveSelf };
			Transform st = src.transform, dt = dst.transform;
			dt.m_Parent = parent;
			parent?.m_Children.Add(dt);
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			map[src] = dst; map[st] = dt;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component n = dst.Attach(c.GetType());
				if (n is Behaviour b) b.m_Enabled = ((Behaviour)c).m_Enabled;
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_Children) Copy(child.gameObject, dst.transform, map);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			// Every instance field is copied here, private and non-serialized ones included, and a
			// dictionary or other object is shared by reference. Unity copies only serialized
			// fields into a clone.
			for (Type t = src.GetType(); t != null && !s_EngineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// An instance of a plain serializable class is shared with the original here. Unity's
			// serialization gives the clone its own copy of such a field.
			return value;
		}
	}
}
