// Stand-in for Unity's Camera: orthographic only.
namespace UnityEngine
{
	public class Camera : MonoBehaviour
	{
		public float orthographicSize = 5;

		/// <summary>
		/// Unity returns the first enabled camera tagged MainCamera; here any Camera on an active
		/// object qualifies.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();

		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			float aspect = Screen.width / (float)Screen.height;
			Vector3 offset = new Vector3((viewport.x - 0.5f) * 2 * orthographicSize * aspect, (viewport.y - 0.5f) * 2 * orthographicSize, viewport.z);
			return transform.position + offset;
		}
	}
}
