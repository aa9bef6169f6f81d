// Stand-in for the Unity engine (not Unity): objects, components, the frame loop, coroutines and
// Invoke, with only the members that the game's scripts, the host under example/ and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Destroy here is immediate and also removes the object from the list. Unity defers
		/// destruction to the end of the frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject g) {
				foreach (var child in g.transform.children.ToList())
					Destroy(child.gameObject);
				g.components.ForEach(c => c.destroyed = true);
				Engine.objects.Remove(g);
			}
			if (o is not null)
				o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? ((Component)o).gameObject).kept = true;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;

		public void SetActive(bool value)
		{
			if (active != value && !Engine.quiet)
				Console.WriteLine((value ? "shown: " : "hidden: ") + name);
			active = value;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Call(c, "Awake");
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.active && g.tag == tag);

		public void SendMessage(string methodName, object value = null)
		{
			if (components.ToList().Count(c => Engine.Call(c, methodName, value)) == 0)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it calls no OnEnable or OnDisable, as Unity's property
		/// does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		public Transform parent;
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class Time
	{
		internal static int frame;
		public static float time => frame * deltaTime;
		/// <summary>
		/// Fixed at 0.02 s here, while Unity measures each frame's real duration.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float timeScale = 1;
	}

	/// <summary>The frame loop: the host advances it; nothing here belongs to Unity's own API.</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour owner, string method, float due)> invokes = new();
		static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new();
		internal static bool quiet;

		public static IEnumerable<GameObject> Objects => objects;

		/// <summary>Advances time by seconds in fixed frames of Time.deltaTime; eachFrame runs after each.</summary>
		public static void Run(float seconds, Action eachFrame = null)
		{
			StartAll();
			for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--) {
				Time.frame++;
				StartAll();
				foreach (var b in Behaviours())
					Call(b, "Update");
				foreach (var i in invokes.Where(Due).ToList()) {
					invokes.Remove(i);
					if (i.owner)
						Call(i.owner, i.method);
				}
				foreach (var r in routines.Where(Due).ToList()) {
					routines.Remove(r);
					if (r.owner)
						Resume(r.owner, r.routine);
				}
				eachFrame?.Invoke();
			}
		}

		/// <summary>Ends the running game: every object, Invoke and coroutine, and the clock.</summary>
		public static void Reset()
		{
			objects.ToList().ForEach(Object.Destroy);
			invokes.Clear();
			routines.Clear();
			Time.frame = 0;
		}

		static bool Due<T>((MonoBehaviour, T, float due) entry) => entry.due <= Time.time + 0.001f;

		static List<MonoBehaviour> Behaviours() =>
			objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		static void StartAll()
		{
			foreach (var b in Behaviours().Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0.01f)));
		}

		/// <summary>Calls a method by name, public or not, as Unity sends its messages; false when there is none.</summary>
		internal static bool Call(object target, string method, object value = null)
		{
			var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return m != null;
		}
	}
}
