// Stands in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject) and the attributes the game's scripts use. Plain C#, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		internal bool destroyQueued;

		/// <summary>A component's name is its game object's.</summary>
		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : objectName ?? ""; }
			set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Removes the object at the end of the current frame (a GameObject with its components and children).</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyQueued) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			obj.destroyQueued = true;
			Host.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		internal virtual void DestroyNow() { destroyed = true; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool activeSelfValue = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Host.gameObjects.Add(this);
			Transform t = new Transform();
			t.go = this;
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.go.activeSelfValue) return false;
				return true;
			}
		}

		/// <summary>
		/// Activation here only runs Awake on scripts not yet awoken. This stub never calls
		/// OnEnable or OnDisable, which Unity calls when an object becomes active or inactive.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			if (value && activeInHierarchy) AwakeTree(transform);
		}

		internal static void AwakeTree(Transform t)
		{
			if (!t.go.activeSelfValue) return;
			foreach (Component c in t.go.components.ToArray())
				if (c is MonoBehaviour mb) mb.RunAwake();
			foreach (Transform child in t.children.ToArray()) AwakeTree(child);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Host.behaviours.Add(mb);
				if (activeInHierarchy) mb.RunAwake();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found)
		{
			if (!t.go.activeInHierarchy) return;
			foreach (Component c in t.go.components)
				if (!c.destroyed && c is T x) found.Add(x);
			foreach (Transform child in t.children) Collect(child, found);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.gameObjects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Transform t = transform;
			foreach (Transform child in t.children.ToArray()) child.go.DestroyNow();
			for (int i = components.Count - 1; i > 0; i--) components[i].DestroyNow();
			t.SetParentRaw(null);
			t.destroyed = true;
			destroyed = true;
			Host.gameObjects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go?.transform; } }

		public T GetComponent<T>() { return go == null ? default(T) : go.GetComponent<T>(); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is MonoBehaviour mb) mb.RunDestroy();
			destroyed = true;
			go?.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain stored flag: setting it calls nothing. In Unity, changing enabled also calls
		/// OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal sealed class Methods
		{
			public MethodInfo awake, start, update, lateUpdate, onDestroy, onApplicationFocus;
			public int order;
		}

		static readonly Dictionary<Type, Methods> methodCache = new Dictionary<Type, Methods>();

		internal Methods methods
		{
			get
			{
				Type type = GetType();
				if (!methodCache.TryGetValue(type, out Methods m))
				{
					m = new Methods
					{
						awake = Find(type, "Awake", Type.EmptyTypes),
						start = Find(type, "Start", Type.EmptyTypes),
						update = Find(type, "Update", Type.EmptyTypes),
						lateUpdate = Find(type, "LateUpdate", Type.EmptyTypes),
						onDestroy = Find(type, "OnDestroy", Type.EmptyTypes),
						onApplicationFocus = Find(type, "OnApplicationFocus", new[] { typeof(bool) }),
						order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0,
					};
					methodCache[type] = m;
				}
				return m;
			}
		}

		internal static MethodInfo Find(Type type, string name, Type[] args)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
				if (mi != null && !mi.IsGenericMethodDefinition) return mi;
			}
			return null;
		}

		internal void Call(MethodInfo mi, params object[] args)
		{
			if (mi == null) return;
			try { mi.Invoke(this, args); }
			catch (TargetInvocationException e) { Host.Report(e.InnerException ?? e); }
		}

		internal void RunAwake()
		{
			if (awoken) return;
			awoken = true;
			Call(methods.awake);
		}

		internal void RunDestroy()
		{
			if (awoken) Call(methods.onDestroy);
			Host.behaviours.Remove(this);
		}

		internal bool isActiveAndEnabled { get { return !destroyed && enabled && go != null && !go.destroyed && go.activeInHierarchy; } }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (go != null ? go.name : "") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Host.coroutines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo mi = Find(GetType(), methodName, Type.EmptyTypes);
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(mi.Invoke(this, null) as IEnumerator);
		}
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Vector3 localScaleV = new Vector3(1f, 1f, 1f);
		Vector3 localEuler;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Vector3 localScale { get { return localScaleV; } set { localScaleV = value; } }

		public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = Wrap(value); } }

		static Vector3 Wrap(Vector3 v) { return new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z)); }

		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		/// <summary>
		/// The stub stores wrapped Euler angles and adds a parent's angles to its child's. Unity
		/// keeps a quaternion, so it can read back different angles for the same rotation, and it
		/// combines parent and child rotations by quaternion product. The two agree only for
		/// rotations about one axis.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return parentT == null ? localEuler : Wrap(localEuler + parentT.eulerAngles); }
			set { Vector3 pe = parentT == null ? Vector3.zero : parentT.eulerAngles; localEulerAngles = new Vector3(value.x - pe.x, value.y - pe.y, value.z - pe.z); }
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (parentT == null) return localScaleV;
				Vector3 p = parentT.lossyScale;
				return new Vector3(p.x * localScaleV.x, p.y * localScaleV.y, p.z * localScaleV.z);
			}
		}

		/// <summary>Local point to world space: scale, rotate about z, then translate, up the parent chain.</summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			// Only the z angle turns a point here, and x and y angles never move it. Unity applies
			// the full rotation, so results match only for rotations about z.
			Vector3 s = new Vector3(p.x * localScaleV.x, p.y * localScaleV.y, p.z * localScaleV.z);
			float r = localEuler.z * Mathf.Deg2Rad, cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
			Vector3 w = new Vector3(s.x * cos - s.y * sin, s.x * sin + s.y * cos, s.z) + localPos;
			return parentT == null ? w : parentT.TransformPoint(w);
		}

		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = parentT == null ? w : parentT.InverseTransformPoint(w);
			p = new Vector3(p.x - localPos.x, p.y - localPos.y, p.z - localPos.z);
			float r = -localEuler.z * Mathf.Deg2Rad, cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
			p = new Vector3(p.x * cos - p.y * sin, p.x * sin + p.y * cos, p.z);
			return new Vector3(Div(p.x, localScaleV.x), Div(p.y, localScaleV.y), Div(p.z, localScaleV.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		internal Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentT) return;
			Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = pos;
				eulerAngles = euler;
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				localScaleV = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (go.activeInHierarchy) GameObject.AwakeTree(this);
		}

		internal void SetParentRaw(Transform parent)
		{
			parentT?.children.Remove(this);
			parentT = parent;
			parent?.children.Add(this);
		}

		public void Rotate(Vector3 eulers) { localEulerAngles = localEuler + eulers; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>The script's place in the frame: lower orders run their Start, Update and LateUpdate first; default 0.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DefaultExecutionOrder : Attribute
	{
		public DefaultExecutionOrder(int order) { this.order = order; }

		public int order { get; }
	}
}
