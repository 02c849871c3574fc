// Stand-in for Unity's GameObject: a named node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<GameObject> children = new List<GameObject>();
		internal GameObject parentObject;
		internal bool isAsset;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			// Unity gives a new GameObject a plain Transform; here every object, clones included,
			// gets a RectTransform.
			transform = (Transform)AddComponent(typeof(RectTransform));
			EngineHost.scene.Add(this);
		}

		public Transform transform { get; }

		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy => !isAsset && activeSelf && (parentObject == null || parentObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < children.Count; i++)
			{
				found = children[i].GetComponentInChildren<T>();
			}
			return found;
		}

		/// <summary>
		/// Unity also sends OnEnable and OnDisable on a change of activity; here activation only
		/// runs a pending Awake or stops coroutines.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf != value)
			{
				activeSelf = value;
				RefreshActivation();
			}
		}

		internal Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour && behaviour.running)
			{
				behaviour.Awaken();
			}
			return component;
		}

		internal void SetParent(GameObject parent)
		{
			parentObject?.children.Remove(this);
			parentObject = parent;
			parent?.children.Add(this);
			RefreshActivation();
		}

		// Brings the subtree's behaviours in line with activeInHierarchy: Awake when first active, no coroutines when inactive.
		internal void RefreshActivation()
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				if (!activeInHierarchy)
				{
					behaviour.StopAllCoroutines();
				}
				else if (!behaviour.awoken && behaviour.running)
				{
					behaviour.Awaken();
				}
			}
			foreach (GameObject child in children.ToArray())
			{
				child.RefreshActivation();
			}
		}
	}
}
