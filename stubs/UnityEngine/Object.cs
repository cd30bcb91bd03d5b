// Stand-in for the Unity engine's objects, components, transforms and coroutines (plain behaviour, no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute { }
	public class SerializeField : Attribute { }
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class Object
	{
		public string name = "";
		internal bool destroyed;

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			return a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		// The object counts as null from then on.
		public static void Destroy(Object obj)
		{
			// Only this object is flagged, and at once. Its components and children still compare
			// as non-null, and a destroyed GameObject stays in the scene's list. Unity removes the
			// object together with its components and children after the current Update.
			obj.destroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = Clone(go, null, map);
			foreach (var pair in map)
			{
				for (var t = pair.Key.GetType(); t.IsSubclassOf(typeof(Component)); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						{
							var value = f.GetValue(pair.Key);
							f.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
						}
					}
				}
			}
			// The copy stands at the world position of the original, with no parent.
			copy.name += "(Clone)";
			copy.transform.localPosition = go.transform.position;
			copy.transform.localRotation = go.transform.rotation;
			return (T)(original is GameObject ? copy : map[original]);
		}

		static GameObject Clone(GameObject go, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(go.name, go.components.Select(c => c.GetType()).ToArray()) { tag = go.tag, active = go.active };
			map[go] = copy;
			copy.transform.p = parent;
			parent?.children.Add(copy.transform);
			for (int i = 0; i < go.components.Count; i++)
			{
				map[go.components[i]] = copy.components[i];
			}
			foreach (var child in go.transform.children)
			{
				Clone(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		public static Object FindObjectOfType(Type type) => SceneManager.Components().FirstOrDefault(type.IsInstanceOfType);
		/// <summary>
		/// Searches only the components of objects active in the hierarchy. Asking for GameObject,
		/// Material or another non-component type therefore gives an empty array here, unlike in
		/// Unity.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object => SceneManager.Components().OfType<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			SceneManager.objects.Add(this);
			Add(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
			{
				Add(t);
			}
		}

		Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.p == null || transform.p.gameObject.activeInHierarchy);
		/// <summary>
		/// Only sets the flag. Awake and OnEnable follow at the next frame and OnDisable is never
		/// sent, whereas Unity sends these during the call.
		/// </summary>
		public void SetActive(bool value) => active = value;
		public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
			{
				return default;
			}
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awoken, enableSent, started;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			SceneManager.Step(c);
			return c;
		}

		public void StopCoroutine(Coroutine routine) => routine.done = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float until;
		internal bool done;
	}

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		internal Transform p;
		internal List<Transform> children = new List<Transform>();

		public Transform parent => p;
		public IEnumerator GetEnumerator() => children.GetEnumerator();
		public Quaternion rotation => p == null ? localRotation : p.rotation * localRotation;

		public Vector3 position
		{
			get => p == null ? localPosition : p.position + p.rotation * Vector3.Scale(p.localScale, localPosition);
			set => localPosition = p == null ? value : Vector3.Scale(Quaternion.Inverse(p.rotation) * (value - p.position), new Vector3(1f / p.localScale.x, 1f / p.localScale.y, 1f / p.localScale.z));
		}

		/// <summary>
		/// Keeps only the world position. Unity's worldPositionStays also keeps rotation and scale.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var world = position;
			p?.children.Remove(this);
			p = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				position = world;
			}
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Rect rect;
		public Vector2 anchoredPosition;

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Vertical)
			{
				rect.height = size;
			}
			else
			{
				rect.width = size;
			}
		}
	}
}
