// Stand-in engine's host side, not Unity API: runs frames, focus, prefab registration and resets; keeps the scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		private static readonly List<Object> doomed = new List<Object>();
		internal static int frame;
		internal static double clock;

		public static void Step()
		{
			frame++;
			clock += Time.deltaTime;
			TearDownDoomed();
			MonoBehaviour[] behaviours = Behaviours();
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b.running && !b.started))
			{
				behaviour.BeginRunning();
			}
			MonoBehaviour[] begun = Behaviours().Where(b => b.started).ToArray();
			// FixedUpdate runs exactly once per Step here, whereas Unity runs it once for each
			// fixed timestep that has elapsed, which can be zero or several times in a frame.
			foreach (MonoBehaviour behaviour in begun.Where(b => b.running))
			{
				behaviour.CallMessage("FixedUpdate");
			}
			foreach (MonoBehaviour behaviour in begun.Where(b => b.running))
			{
				// No LateUpdate pass follows, unlike Unity, which calls LateUpdate after every
				// Update. Coroutines resume after Update, as they do in Unity.
				behaviour.CallMessage("Update");
			}
			foreach (MonoBehaviour behaviour in begun.Where(b => b.running))
			{
				behaviour.AdvanceCoroutines();
			}
			TearDownDoomed();
		}

		public static void Run(float seconds)
		{
			double end = clock + seconds;
			do
			{
				Step();
			}
			while (clock + 1e-6 < end);
		}

		public static void Focus(bool focus)
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.running))
			{
				behaviour.CallMessage("OnApplicationFocus", focus);
			}
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MakeAsset(prefab);
			Resources.prefabs[path] = prefab;
		}

		public static void Clear()
		{
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.awoken && b.gameObject.activeInHierarchy).ToArray())
			{
				behaviour.CallMessage("OnDestroy");
			}
			foreach (GameObject gameObject in scene)
			{
				gameObject.destroyed = true;
				foreach (Component component in gameObject.components)
				{
					component.destroyed = true;
				}
			}
			scene.Clear();
			doomed.Clear();
			Resources.prefabs.Clear();
			Resources.placeholders.Clear();
			frame = 0;
			clock = 0;
			PlayerPrefs.DeleteAll();
			Screen.width = 1280;
			Screen.height = 720;
			Application.loadedLevelName = "";
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.targetFrameRate = -1;
			Application.runInBackground = false;
			QualitySettings.vSyncCount = 0;
			TouchScreenKeyboard.visible = false;
		}

		internal static void MakeAsset(GameObject gameObject)
		{
			gameObject.isAsset = true;
			scene.Remove(gameObject);
			foreach (GameObject child in gameObject.children)
			{
				MakeAsset(child);
			}
		}

		internal static void MarkForDestruction(Object obj)
		{
			if (obj.doomed)
			{
				return;
			}
			obj.doomed = true;
			doomed.Add(obj);
			if (obj is GameObject gameObject)
			{
				foreach (GameObject child in gameObject.children)
				{
					MarkForDestruction(child);
				}
			}
		}

		private static MonoBehaviour[] Behaviours() => scene.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();

		// Teardown may call OnDestroy, which may destroy more: the loop picks those up too.
		private static void TearDownDoomed()
		{
			for (int i = 0; i < doomed.Count; i++)
			{
				// A component also listed through its GameObject is already gone.
				if (doomed[i].destroyed)
				{
					continue;
				}
				if (doomed[i] is GameObject gameObject)
				{
					foreach (Component component in gameObject.components.ToArray())
					{
						TearDown(component);
					}
					scene.Remove(gameObject);
					gameObject.parentObject?.children.Remove(gameObject);
					gameObject.parentObject = null;
					gameObject.destroyed = true;
				}
				else
				{
					TearDown((Component)doomed[i]);
				}
			}
			doomed.Clear();
		}

		private static void TearDown(Component component)
		{
			if (component is MonoBehaviour behaviour && behaviour.awoken)
			{
				behaviour.CallMessage("OnDestroy");
				behaviour.StopAllCoroutines();
			}
			component.gameObject.components.Remove(component);
			component.destroyed = true;
		}
	}
}
