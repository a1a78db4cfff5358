// A plain stand-in for the Unity engine, not the engine itself: objects, components and
// transforms, with only what the scripts in src/ call. It holds nothing of the game.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Clones the whole hierarchy; a field that refers to an object inside the original refers
		/// to its clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy((GameObject)original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			foreach (var clone in map.Values) {
				var component = clone as Component;
				if (component == null)
					continue;
				for (var type = component.GetType(); type != typeof(Component); type = type.BaseType) {
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var value = field.GetValue(component) as Object;
						if (value != null && map.ContainsKey(value))
							field.SetValue(component, map[value]);
					}
				}
			}
			foreach (var clone in map.Values)
				if (clone is Component)
					Engine.Awake((Component)clone);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name);
			map[original] = copy;
			copy.layer = original.layer;
			copy.activeSelf = original.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (var component in original.components) {
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (var child in original.transform.children)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Takes the object and its children out at the end of the frame, or after t seconds of game
		/// time.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			Engine.doomed.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
		}

		public static T FindObjectOfType<T>() where T : class
		{
			foreach (var o in Engine.objects)
				if (o.activeInHierarchy) {
					var found = o.GetComponent<T>();
					if (found != null)
						return found;
				}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		public int layer;
		public bool activeSelf = true;
		public readonly Transform transform = new Transform();
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		internal bool gone;

		/// <summary>
		/// A new object enters the scene that is playing or being built.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Awake(component);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (var component in components)
				if (component is T)
					return component as T;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			var found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.children.Count; i++)
				found = transform.children[i].gameObject.GetComponentInChildren<T>();
			return found;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine up to its first yield now, then one step a frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}

	/// <summary>
	/// A child's position follows its parent's; rotation and scale are its own.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}
	}

	/// <summary>
	/// A sphere of half its object's localScale.x.
	/// </summary>
	public class Collider : Component
	{
	}

	public class Collision
	{
		public Collider collider;
	}
}
