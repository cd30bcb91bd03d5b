// Stand-in for Unity's scene and player loop: the host builds a scene in code, then runs it a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> routines = new List<Coroutine>();
		public static bool quit;

		// Replaces the scene: the old objects are destroyed and the clock starts again.
		public static void NewScene()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			routines.Clear();
			Time.time = 0f;
			quit = false;
		}

		internal static IEnumerable<Component> Components() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

		static List<Behaviour> Running() => Components().OfType<Behaviour>().Where(b => b.enabled).ToList();

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (var go in objects.ToList())
			{
				foreach (var b in go.components.OfType<Behaviour>().ToList())
				{
					bool on = go.activeInHierarchy && b.enabled;
					if (go.activeInHierarchy && !b.awoken)
					{
						b.awoken = true;
						Send(b, "Awake");
					}
					if (on && !b.enableSent)
					{
						Send(b, "OnEnable");
					}
					b.enableSent = on;
				}
			}
			foreach (var b in Running().Where(b => !b.started))
			{
				b.started = true;
				if (Send(b, "Start") is IEnumerator e)
				{
					((MonoBehaviour)b).StartCoroutine(e);
				}
			}
			Running().ForEach(b => Send(b, "Update"));
			foreach (var c in routines.ToList())
			{
				if (!c.done && c.owner && Time.time >= c.until)
				{
					Step(c);
				}
			}
			routines.RemoveAll(c => c.done || !c.owner);
			Running().ForEach(b => Send(b, "LateUpdate"));
			Running().ForEach(b => Send(b, "OnRenderObject"));
		}

		// Runs a coroutine to its next yield; null and WaitForEndOfFrame wait for the next frame.
		internal static void Step(Coroutine c)
		{
			try
			{
				c.done = !c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				c.done = true;
			}
			c.until = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime);
			if (!c.done && !routines.Contains(c))
			{
				routines.Add(c);
			}
		}

		// At quit: OnApplicationQuit, then OnDestroy, and the loop ends.
		public static void Quit()
		{
			var all = objects.SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.awoken).ToList();
			all.ForEach(b => Send(b, "OnApplicationQuit"));
			all.ForEach(b => Send(b, "OnDestroy"));
			quit = true;
		}

		static object Send(Behaviour b, string message)
		{
			try
			{
				return b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}
	}
}
