// Stand-in for the Unity engine, the host that runs the game's scripts: objects in a scene, their
// scripts' messages, a frame loop, level loading and saved preferences. Not the real engine; the
// members are the ones that src/ and the example host call, and Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side: the scene, the frames, the levels and the keys.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string pending;
		internal static bool inFrame;

		/// <summary>Builds the named level's objects; set by the host.</summary>
		public static Action<string> Build;
		public static IReadOnlyList<GameObject> Objects => scene;

		/// <summary>Takes a prefab and its children out of the scene: only its copies get frames.</summary>
		public static GameObject Asset(GameObject prefab)
		{
			scene.Remove(prefab);
			foreach (Transform child in prefab.transform.children) Asset(child.gameObject);
			return prefab;
		}

		/// <summary>The key goes down on the next frame.</summary>
		public static void Press(KeyCode key) => keys.Add(key);

		public static void Load(string level)
		{
			foreach (GameObject go in scene.ToArray()) if (go.transform.parent == null) Object.Destroy(go);
			scene.Clear(); coroutines.Clear(); loads.Clear(); pending = null;
			Application.loadedLevelName = level;
			Console.WriteLine("level " + level);
			Build(level);
		}

		public static void Frame(float deltaTime)
		{
			inFrame = true;
			Time.deltaTime = deltaTime;
			Input.down = new HashSet<KeyCode>(keys);
			keys.Clear();
			foreach (MonoBehaviour script in Scripts())
				if (!script.started) { script.started = true; Call(script, "Start"); }
			foreach (string message in new[] { "Update", "LateUpdate", "OnGUI" })
				foreach (MonoBehaviour script in Scripts()) if (script.started) Call(script, message);
			// Coroutines step here after OnGUI, unlike Unity, which resumes them after Update and
			// before LateUpdate.
			foreach (var c in coroutines.ToArray())
			{
				bool waiting = c.routine.Current is AsyncOperation operation && !operation.isDone;
				if (c.owner.gameObject.destroyed || !waiting && !c.routine.MoveNext()) coroutines.Remove(c);
			}
			foreach (AsyncOperation op in loads.ToArray())
				if (--op.framesLeft == 0) { op.isDone = true; pending = op.level; }
			inFrame = false;
			if (pending != null) Load(pending);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext()) coroutines.Add((owner, routine));
		}

		static List<MonoBehaviour> Scripts() =>
			scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

		/// <summary>Calls a parameterless method of that name, public or not; false when the script has none.</summary>
		internal static bool Call(MonoBehaviour script, string message)
		{
			if (script.gameObject.destroyed) return false;
			if (!methods.TryGetValue((script.GetType(), message), out MethodInfo method))
				methods[(script.GetType(), message)] = method = script.GetType().GetMethod(message,
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
			return method != null;
		}
	}

	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }
		internal virtual bool gone => destroyed;

		static Object Alive(Object o) => o is null || o.gone ? null : o;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o && this == o;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only a GameObject can be copied here; Unity also accepts a component, which this cast
		/// does not.
		/// </summary>
		public static Object Instantiate(Object original) => Copy((GameObject) original, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy((GameObject) original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.active = original.active;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			if (parent != null) copy.transform.Attach(parent);
			foreach (Component component in original.components)
				if (!(component is Transform)) copy.Add(component.Copy());
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}

		/// <summary>Takes the object and its children out of the scene at once.</summary>
		public static void Destroy(Object o)
		{
			// Unity removes the object after the current update loop and also destroys a component
			// given alone. Here the object goes at once, and only a GameObject is accepted.
			if (o == null) return;
			GameObject go = (GameObject) o;
			foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>())
			{
				Engine.Call(script, "OnDisable");
				Engine.Call(script, "OnDestroy");
			}
			go.destroyed = true;
			go.transform.Attach(null);
			Engine.scene.Remove(go);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform) Add(new Transform());
			Engine.scene.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public void SetActive(bool value) => active = value;

		internal Component Add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			// Awake is never called, unlike Unity, which calls it before OnEnable.
			if (component is MonoBehaviour script) Engine.Call(script, "OnEnable");
			return component;
		}

		public T AddComponent<T>() where T : Component, new() => (T) Add(new T());
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T) GetComponent(typeof(T));

		/// <summary>
		/// Inactive children are searched too, unlike Unity's default, which skips them.
		/// </summary>
		public Component[] GetComponentsInChildren(Type type) =>
			components.Where(type.IsInstanceOfType)
				.Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren(type))).ToArray();

		/// <summary>Calls the method on each of the object's scripts, as a UI button does.</summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Call(script, methodName);
			if (!received) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool gone => gameObject.destroyed;
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.GetComponent<Renderer>();
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		/// <summary>A copy for Instantiate, with the field values of this one.</summary>
		internal virtual Component Copy() => (Component) MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour) base.Copy();
			copy.started = false;
			return copy;
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
			}
		}

		internal void Attach(Transform newParent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		public Transform FindChild(string childName) => children.FirstOrDefault(child => child.name == childName);
		/// <summary>
		/// Only a direct child's name is matched; Unity's Find also takes a path such as a/b.
		/// </summary>
		public Transform Find(string childName) => FindChild(childName);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		/// <summary>Moves in the object's own space.</summary>
		public void Translate(Vector3 translation) => position = position + rotation * translation;
	}

	public class AsyncOperation
	{
		public bool isDone;
		internal int framesLeft = 30;
		internal string level;
	}

	public static class Application
	{
		public static string loadedLevelName;

		/// <summary>The level replaces the scene at the end of the frame, or at once outside a frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.pending = name;
			if (!Engine.inFrame) Engine.Load(name);
		}

		/// <summary>The stand-in's load takes 30 frames.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { level = name };
			Engine.loads.Add(operation);
			return operation;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { UpArrow, LeftArrow, RightArrow }

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		/// <summary>The device's tilt; the host sets it.</summary>
		public static Vector3 acceleration { get; set; }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 800 by 480 screen, where Unity gives the real one.
		/// </summary>
		public static int width => 800;
		public static int height => 480;
	}

	public static class Resources
	{
		/// <summary>Art is blank: there is nothing to unload.</summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Kept in a small text file, one key=value a line, so that it lasts from run to run.</summary>
	public static class PlayerPrefs
	{
		public static string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values;
		static string readFrom;

		static Dictionary<string, int> Values()
		{
			if (readFrom != file)
			{
				values = File.Exists(file)
					? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
					: new Dictionary<string, int>();
				readFrom = file;
			}
			return values;
		}

		public static int GetInt(string key) => Values().TryGetValue(key, out int value) ? value : 0;

		/// <summary>
		/// Each SetInt rewrites the file at once, where Unity writes preferences on quit or Save.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}
}
