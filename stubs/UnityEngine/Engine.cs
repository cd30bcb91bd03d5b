// Stand-in for the Unity engine's clock, screen, input, application, log, files and scene components (no rendering).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch clock = Stopwatch.StartNew();
		public static float time;
		/// <summary>
		/// A fixed 1/30 s every frame, so 30 frames make one second of Time.time. In Unity the step
		/// follows the real frame time.
		/// </summary>
		public static float deltaTime => 1f / 30f;
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Plain settable fields here, set by the host. In Unity, width and height are read-only
		/// and follow the window.
		/// </summary>
		public static int width = 1280, height = 720, sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// Holds what the host put there for the current frame.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static bool anyKey, mouseButtonDown;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// Only button 0 can read true here. In Unity, buttons 1 and 2 report their own presses.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
	}

	public static class Application
	{
		public static string streamingAssetsPath = "";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		/// <summary>
		/// Only prints the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL: " + url);
		public static void Quit() => SceneManager.Quit();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	// Reads a local file at once; the text is empty when it is missing.
	public class WWW
	{
		public string url, text;
		public bool isDone => true;

		public WWW(string url)
		{
			this.url = url;
			text = File.Exists(url) ? File.ReadAllText(url) : "";
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public enum RenderTextureFormat { ARGB32 }
	public enum RenderTextureReadWrite { Default }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial;
		bool own;

		// The renderer's own copy of its material, made at the first use.
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null)
				{
					sharedMaterial = new Material { name = sharedMaterial.name, mainTexture = sharedMaterial.mainTexture };
				}
				own = true;
				return sharedMaterial;
			}
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// Viewport x and y run 0..1 across the screen, z is the distance along the view.
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = p.z * MathF.Tan(fieldOfView * MathF.PI / 360f), w = h * Screen.width / Screen.height;
			return transform.position + transform.rotation * new Vector3((2f * p.x - 1f) * w, (2f * p.y - 1f) * h, p.z);
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> values = new Dictionary<string, bool>();
		public bool isInitialized => gameObject.activeInHierarchy;
		public void SetBool(string name, bool value) => values[name] = value;
		public bool GetBool(string name) => values.TryGetValue(name, out var value) && value;
	}

	public class AssetBundleManifest : Object
	{
		internal string[] bundles;
		public string[] GetAllAssetBundlesWithVariant() => bundles.Where(b => b.Contains('.')).OrderBy(b => b, StringComparer.Ordinal).ToArray();
	}
}
