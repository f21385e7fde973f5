// Stand-in for the Unity engine's player loop, not the engine itself: scene loading, the frame
// loop in game time, coroutines, Invoke, messages and input, for the player program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
	public static class Engine
	{
		// One frame, and one fixed step, of game time.
		public const double Step = 0.02;

		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double at;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static List<Component> awaking;
		internal static string pendingScene;
		internal static double now;
		internal static int frame;
		internal static bool mouseDown;
		internal static bool mouseUp;
		internal static System.Random random = new System.Random(1);

		/// <summary>What the game printed: the log, the audio, the ads, the shares.</summary>
		public static readonly List<string> Output = new List<string>();

		public static bool Quitted { get; internal set; }

		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static IEnumerable<GameObject> Objects
		{
			get { return objects.ToList(); }
		}

		/// <summary>Starts from nothing: all objects gone, time 0, PlayerPrefs read from the save folder.</summary>
		public static void Reset(string saveFolder)
		{
			foreach (var o in objects.ToList())
			{
				UnityEngine.Object.Destroy(o);
			}
			coroutines.Clear();
			invokes.Clear();
			Output.Clear();
			pendingScene = null;
			frame = 0;
			now = 0;
			random = new System.Random(1);
			Quitted = false;
			Directory.CreateDirectory(saveFolder);
			Application.persistentDataPath = saveFolder;
			PlayerPrefs.Read();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Builds the scene at once; each new component's Awake runs once the whole scene stands.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' is not registered.");
				return;
			}
			foreach (var o in objects.Where(o => o.parent == null && !o.kept).ToList())
			{
				UnityEngine.Object.Destroy(o);
			}
			Application.loadedLevelName = name;
			Print("[scene] " + name);
			awaking = new List<Component>();
			build();
			var built = awaking;
			awaking = null;
			foreach (var component in built.Where(c => !c.IsDestroyed))
			{
				Call(component, "Awake", null);
			}
		}

		internal static void Added(Component component)
		{
			if (awaking != null)
			{
				awaking.Add(component);
			}
			else
			{
				Call(component, "Awake", null);
			}
		}

		public static void Frame()
		{
			frame++;
			now = frame * Step;
			StartNew();
			CallStarted("FixedUpdate");
			CallStarted("Update");
			foreach (var c in coroutines.ToList())
			{
				if (c.lastFrame < frame && c.resumeAt <= now + Step / 2 && coroutines.Contains(c))
				{
					Resume(c);
				}
			}
			foreach (var i in invokes.Where(i => i.at <= now + Step / 2).ToList())
			{
				invokes.Remove(i);
				if (i.owner != null)
				{
					Call(i.owner, i.method, null);
				}
			}
			CallStarted("OnGUI");
			mouseDown = false;
			mouseUp = false;
			if (pendingScene != null)
			{
				// As in the engine, the new scene is started before any input reaches it.
				LoadScene(pendingScene);
				StartNew();
			}
		}

		public static void Run(float seconds)
		{
			for (double end = now + seconds - Step / 2; now < end && !Quitted;)
			{
				Frame();
			}
		}

		/// <summary>A mouse press for one frame, then its release the next.</summary>
		public static void Tap()
		{
			mouseDown = true;
			Frame();
			mouseUp = true;
			Frame();
		}

		/// <summary>The app going to the background (true) and coming back (false).</summary>
		public static void Pause(bool pause)
		{
			foreach (var b in Live())
			{
				Call(b, "OnApplicationPause", pause);
			}
		}

		/// <summary>A native plug-in's message to a named object.</summary>
		public static void Send(string objectName, string method, string value)
		{
			var target = GameObject.Find(objectName);
			if (target == null)
			{
				Debug.LogError("SendMessage: no object " + objectName);
				return;
			}
			target.SendMessage(method, value);
		}

		/// <summary>Runs a handler the way the engine runs a script's code: an exception is logged, not thrown.</summary>
		public static void Safely(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		internal static void Print(string line)
		{
			Output.Add(line);
			Console.WriteLine(line);
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
		}

		// Start for each active behaviour that has not had it yet.
		private static void StartNew()
		{
			foreach (var b in Live())
			{
				if (!b.started && b.gameObject.activeInHierarchy && !b.IsDestroyed)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
		}

		// Each started behaviour that is still there and active when its turn comes.
		private static void CallStarted(string name)
		{
			foreach (var b in Live().Where(b => b.started))
			{
				if (b.gameObject.activeInHierarchy && !b.IsDestroyed)
				{
					Call(b, name, null);
				}
			}
		}

		private static List<MonoBehaviour> Live()
		{
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}

		// Found by name whatever its visibility, inherited ones too.
		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out var method))
			{
				for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name);
				}
				methods[(type, name)] = method;
			}
			return method;
		}

		internal static bool Call(Component target, string name, object value)
		{
			var method = Method(target.GetType(), name);
			if (method == null)
			{
				return false;
			}
			var parameters = method.GetParameters();
			object[] args = null;
			if (parameters.Length == 1)
			{
				var type = parameters[0].ParameterType;
				args = new[] { value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type) };
			}
			Safely(() => method.Invoke(target, args));
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(coroutine);
			// As in the engine, the routine runs at once up to its first yield.
			Resume(coroutine);
			return coroutine;
		}

		private static void Resume(Coroutine c)
		{
			bool more = false;
			if (c.owner != null)
			{
				Safely(() => more = c.routine.MoveNext());
			}
			if (!more)
			{
				coroutines.Remove(c);
				return;
			}
			c.lastFrame = frame;
			c.resumeAt = c.routine.Current is WaitForSeconds wait ? now + wait.seconds : 0;
		}
	}
}
