// Stand-in for Unity's Object: naming, destruction, cloning, scene queries and Unity-style null comparison.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		// Set when Destroy is requested; the object is torn down at the end of the frame.
		internal bool doomed;
		internal bool destroyed;

		public virtual string name { get; set; }

		public static void Destroy(Object obj) => EngineHost.MarkForDestruction(obj);

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
			{
				CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			// The root was built inactive so that no Awake ran before the whole tree existed.
			clone.activeSelf = source.activeSelf;
			clone.RefreshActivation();
			return map[original];
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
		}

		public static implicit operator bool(Object obj) => !IsNull(obj);

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => (other == null || other is Object) && this == other as Object;

		public override int GetHashCode() => base.GetHashCode();

		private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

		private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			if (parent == null)
			{
				clone.activeSelf = false;
			}
			else
			{
				clone.activeSelf = source.activeSelf;
				clone.parentObject = parent;
				parent.children.Add(clone);
			}
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component component in source.components.Skip(1))
			{
				map[component] = clone.AddComponent(component.GetType());
			}
			foreach (GameObject child in source.children)
			{
				CloneTree(child, clone, map);
			}
			return clone;
		}

		private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			// Engine bookkeeping lives on Component and MonoBehaviour; everything declared below them is state.
			for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
			{
				// Every instance field declared below Component and MonoBehaviour is copied,
				// private, readonly and non-serialized ones included, whereas Unity's Instantiate
				// copies only serialized fields.
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					field.SetValue(target, Remap(field.GetValue(source), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
			{
				return map.TryGetValue(obj, out Object counterpart) ? counterpart : obj;
			}
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && IsListOfObjects(value.GetType()))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// Any other reference, such as a plain class instance or a dictionary, is shared with
			// the original, whereas Unity gives the clone its own copy of serialized plain
			// classes.
			return value;
		}

		private static bool IsListOfObjects(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]);
		}
	}
}
