// Stand-in for Unity UI's Image: holds a sprite, draws nothing.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }

		public RectTransform rectTransform => (RectTransform)transform;
	}
}
