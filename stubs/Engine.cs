// A plain stand-in for the Unity engine, not the engine itself: frames, contacts, input and
// scenes, with only what the scripts in src/ call, and Engine, through which a host plays them.
// It holds nothing of the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side: it registers scenes, plays the first one, presses keys and steps frames.
	/// </summary>
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static string sceneName;
		public static bool quit;
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>>();
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyValuePair<GameObject, GameObject>> touching = new HashSet<KeyValuePair<GameObject, GameObject>>();
		static List<Component> toAwake;
		static AsyncOperation loading;
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void Play(string firstScene)
		{
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			quit = false;
			held.Clear();
			down.Clear();
			Load(firstScene);
		}

		/// <summary>
		/// Keeps an object out of the scene, only to be instantiated.
		/// </summary>
		public static GameObject Prefab(GameObject o)
		{
			o.isPrefab = true;
			objects.Remove(o);
			foreach (var child in o.transform.children)
				Prefab(child.gameObject);
			return o;
		}

		/// <summary>
		/// The key is down for the next frame.
		/// </summary>
		public static void Press(KeyCode key)
		{
			down.Add(key);
		}

		public static void Hold(KeyCode key, bool hold)
		{
			if (hold && held.Add(key))
				down.Add(key);
			if (!hold)
				held.Remove(key);
		}

		public static bool Touches(GameObject a, GameObject b)
		{
			return touching.Contains(new KeyValuePair<GameObject, GameObject>(a, b)) || touching.Contains(new KeyValuePair<GameObject, GameObject>(b, a));
		}

		public static void Frame(float step)
		{
			Time.realtimeSinceStartup += step;
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			var behaviours = new List<Behaviour>();
			foreach (var o in objects.ToArray())
				foreach (var component in o.components)
					if (component is Behaviour)
						behaviours.Add((Behaviour)component);
			foreach (var b in behaviours)
				if (!b.started && Live(b)) {
					b.started = true;
					Send(b, "Start");
				}
			foreach (var b in behaviours)
				if (b.started && Live(b))
					Send(b, "Update");
			foreach (var routine in routines.ToArray())
				if (!Live(routine.Key) || !Step(routine.Value))
					routines.Remove(routine);

			Contacts();

			foreach (var death in doomed.ToArray())
				if (death.Value <= Time.time) {
					doomed.Remove(death);
					Remove(death.Key);
				}
			down.Clear();
			if (loading != null) {
				var operation = loading;
				loading = null;
				Load(operation.sceneName);
				operation.progress = 1;
				operation.isDone = true;
			}
		}

		internal static AsyncOperation LoadAsync(string name)
		{
			return loading = new AsyncOperation { sceneName = name };
		}

		/// <summary>
		/// Calls Awake now, or once the scene that is being built is whole.
		/// </summary>
		internal static void Awake(Component component)
		{
			if (toAwake != null)
				toAwake.Add(component);
			else if (!component.gameObject.isPrefab)
				Send(component, "Awake");
		}

		static void Load(string name)
		{
			foreach (var o in objects)
				o.gone = true;
			objects.Clear();
			doomed.Clear();
			routines.Clear();
			touching.Clear();
			Time.timeSinceLevelLoad = 0;
			sceneName = name;
			toAwake = new List<Component>();
			scenes[name]();
			var built = toAwake;
			toAwake = null;
			foreach (var component in built)
				Awake(component);
		}

		static bool Live(Behaviour b)
		{
			return b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.gone;
		}

		static bool Step(IEnumerator routine)
		{
			try {
				return routine.MoveNext();
			}
			catch (Exception e) {
				Console.Error.WriteLine(e);
				return false;
			}
		}

		static void Remove(GameObject o)
		{
			foreach (var child in o.transform.children.ToArray())
				Remove(child.gameObject);
			o.transform.parent = null;
			o.gone = true;
			objects.Remove(o);
		}

		/// <summary>
		/// Two colliders touch when closer than the sum of their radii; each gets OnTriggerEnter on
		/// the frame they start to.
		/// </summary>
		static void Contacts()
		{
			var colliders = new List<Collider>();
			foreach (var o in objects)
				if (o.activeInHierarchy && o.GetComponent<Collider>() != null)
					colliders.Add(o.GetComponent<Collider>());
			var now = new HashSet<KeyValuePair<GameObject, GameObject>>();
			var entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					var a = colliders[i].transform;
					var b = colliders[j].transform;
					if ((a.position - b.position).magnitude < (a.localScale.x + b.localScale.x) / 2) {
						var pair = new KeyValuePair<GameObject, GameObject>(a.gameObject, b.gameObject);
						now.Add(pair);
						if (!touching.Contains(pair))
							entered.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
					}
				}
			touching = now;
			foreach (var pair in entered) {
				foreach (var component in pair.Key.gameObject.components.ToArray())
					if (component is Behaviour)
						Send(component, "OnTriggerEnter", pair.Value);
				foreach (var component in pair.Value.gameObject.components.ToArray())
					if (component is Behaviour)
						Send(component, "OnTriggerEnter", pair.Key);
			}
		}

		/// <summary>
		/// Calls the script's own message; what it throws is logged and the frame goes on.
		/// </summary>
		static void Send(Component target, string message, params object[] arguments)
		{
			var key = new KeyValuePair<Type, string>(target.GetType(), message);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
				messages[key] = method = key.Key.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				if (method != null)
					method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float time;
		public static float timeSinceLevelLoad;
		public static float realtimeSinceStartup;
		public static float timeScale = 1;
	}

	public enum KeyCode
	{
		Space,
		Escape,
		Alpha0,
		Alpha1,
		Alpha3
	}

	public static class Input
	{
		public static bool anyKeyDown { get { return Engine.down.Count > 0; } }

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.down.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return Engine.held.Contains(key) || Engine.down.Contains(key);
		}
	}

	public static class Application
	{
		public static void Quit()
		{
			Engine.quit = true;
		}

		public static bool CanStreamedLevelBeLoaded(string name)
		{
			return Engine.scenes.ContainsKey(name);
		}

		public static float GetStreamProgressForLevel(string name)
		{
			return CanStreamedLevelBeLoaded(name) ? 1 : 0;
		}
	}

	public class AsyncOperation
	{
		public bool isDone;
		public float progress;
		internal string sceneName;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		/// <summary>
		/// Pauses the editor; there is none here.
		/// </summary>
		public static void Break()
		{
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// At the end of this frame the scene's objects go and the named scene is built.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.LoadAsync(sceneName);
		}
	}
}

namespace UnityEngine.Rendering
{
}
