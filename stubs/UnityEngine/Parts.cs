// Stand-in for the Unity engine (not Unity): value types, audio, animation, physics bodies, UI,
// scenes, PlayerPrefs and logging, with only the members that the game's scripts, the host under
// example/ and the tests call. What a screen would show is printed, a line each.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
	}

	public record struct Quaternion(System.Numerics.Quaternion q)
	{
		public static Quaternion identity => new Quaternion(System.Numerics.Quaternion.Identity);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

		/// <summary>Degrees about z, then x, then y, as Unity applies them.</summary>
		public static Quaternion Euler(Vector3 e) =>
			new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(e.y * MathF.PI / 180, e.x * MathF.PI / 180, e.z * MathF.PI / 180));
	}

	public record struct Color(float r, float g, float b, float a);

	public static class Mathf
	{
		public static int Abs(int value) => Math.Abs(value);
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
		public static void Quit() => Console.WriteLine("quit");
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// Values live in memory for the run only. Unity saves them to disk.
		/// </summary>
		public static int GetInt(string key) => values.TryGetValue(key, out var v) ? (int)v : 0;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key) => values.TryGetValue(key, out var v) ? (string)v : "";
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public float volume = 1;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Animator : Behaviour
	{
		Dictionary<int, float> weights = new Dictionary<int, float>();

		public void SetLayerWeight(int layer, float weight) => weights[layer] = weight;
		public float GetLayerWeight(int layer) => weights.GetValueOrDefault(layer);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play() => isPlaying = true;
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public float mass = 1;
		public float drag;
	}

	public class Collider : Behaviour { }

	public class CapsuleCollider : Collider
	{
		public int direction = 1;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public class Sprite : Object { }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();

		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
		/// <summary>
		/// Any name is stored and gives true. Unity returns false for a parameter the mixer doesn't
		/// expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		string value;

		public string text {
			get => value;
			set { this.value = value; Console.WriteLine("text " + gameObject.name + ": " + value); }
		}
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static Scene active;

		/// <summary>Raised after a scene's name is set, for the host to build that scene's objects.</summary>
		public static event Action<Scene> sceneLoaded;

		public static Scene GetActiveScene() => active;

		/// <summary>
		/// The old objects go and the new ones are built at once, and the event passes only the
		/// scene. Unity finishes loading on the next frame and also passes the load mode.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			foreach (var g in Engine.objects.FindAll(g => !g.kept))
				Object.Destroy(g);
			active.name = sceneName;
			Console.WriteLine("scene: " + sceneName);
			Engine.quiet = true;
			sceneLoaded?.Invoke(active);
			Engine.quiet = false;
		}
	}
}
