// Stand-in for Unity's Component: something attached to a GameObject.
namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		/// <summary>
		/// Unlike Unity, which skips inactive objects by default, this also searches inactive
		/// children.
		/// </summary>
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}
}
