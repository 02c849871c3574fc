// Stand-in for Unity's Transform: local position, scale and rotation, and access to the hierarchy (kept by GameObject).
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 eulerAngles { get; set; }

		public Transform parent
		{
			get { return gameObject.parentObject?.transform; }
			set { gameObject.SetParent(value?.gameObject); }
		}

		public int childCount => gameObject.children.Count;

		// Rotation is ignored: world = parent's position + parent's lossy scale * local position.
		public Vector3 position => parent == null ? localPosition : parent.position + Scale(parent.lossyScale, localPosition);

		private Vector3 lossyScale => parent == null ? localScale : Scale(parent.lossyScale, localScale);

		public Transform GetChild(int index) => gameObject.children[index].transform;

		public Transform FindChild(string name) => gameObject.children.FirstOrDefault(child => child.name == name)?.transform;

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 offset = world - position;
			Vector3 scale = lossyScale;
			return new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
		}

		private static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}
