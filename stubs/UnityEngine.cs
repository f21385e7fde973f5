// Stand-in for the Unity engine (UnityEngine), not the engine itself: the objects, components and
// frame loop that the game's scripts use, so that they run under plain .NET. Only what the scripts
// and the player call is here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal virtual bool IsDestroyed
		{
			get { return destroyed; }
		}

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.IsDestroyed;
			bool bNull = (object)b == null || b.IsDestroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsDestroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Gives only the name; Unity's ToString adds the type in parentheses after it.
			return name;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
				.FirstOrDefault(c => !c.IsDestroyed && type.IsInstanceOfType(c));
		}

		/// <summary>
		/// Takes effect at once and unlinks the object immediately; in Unity, Destroy takes effect
		/// only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject)
			{
				foreach (var child in gameObject.children.ToList())
				{
					Destroy(child);
				}
				gameObject.destroyed = true;
				Engine.objects.Remove(gameObject);
				gameObject.parent?.children.Remove(gameObject);
			}
			else if (obj is Component component)
			{
				component.destroyed = true;
				component.gameObject.components.Remove(component);
			}
		}

		// Keeps the whole object that holds obj across scene loads.
		public static void DontDestroyOnLoad(Object obj)
		{
			var gameObject = obj as GameObject ?? ((Component)obj).gameObject;
			while (gameObject.parent != null)
			{
				gameObject = gameObject.parent;
			}
			gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<GameObject> children = new List<GameObject>();
		internal GameObject parent;
		internal bool kept;
		private bool active = true;

		// The parent argument stands in for the scene file's hierarchy.
		public GameObject(string name, GameObject parent = null)
		{
			this.name = name;
			this.parent = parent;
			parent?.children.Add(this);
			Engine.objects.Add(this);
			// Every object gets a RectTransform here, while Unity gives objects outside UI a plain
			// Transform.
			AddComponent<RectTransform>();
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject Parent
		{
			get { return parent; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (parent == null || parent.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only sets the flag; Unity's SetActive also calls OnEnable or OnDisable on the
			// object's behaviours.
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			Engine.Added(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		// The object and its children, active ones only.
		public Component[] GetComponentsInChildren(Type type)
		{
			return SelfAndChildren().Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type).FirstOrDefault();
		}

		internal IEnumerable<GameObject> SelfAndChildren()
		{
			return new[] { this }.Concat(children.SelectMany(c => c.SelfAndChildren()));
		}

		// Every method of that name on the object's behaviours, with the value where it takes one.
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				received |= Engine.Call(behaviour, methodName, value);
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Active objects only; "A/B" is an object B whose parent is A.
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && Matches(o, parts));
		}

		private static bool Matches(GameObject o, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, o = o.parent)
			{
				if (o == null || o.name != parts[i])
				{
					return false;
				}
			}
			return true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool IsDestroyed
		{
			get { return destroyed || gameObject.destroyed; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null)
		{
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition { get; set; }

		public void SetAsLastSibling()
		{
			// A root object stays where it is here; in Unity it moves to the end of the scene's
			// root objects.
			var siblings = gameObject.parent?.children;
			if (siblings != null)
			{
				siblings.Remove(gameObject);
				siblings.Add(gameObject);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int lastFrame;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);
		}

		// As in the engine, only what was started by that name.
		public void StopCoroutine(string methodName)
		{
			Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll(c => c.owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.now + time });
		}
	}
}
