// Stand-in for Unity's Sprite: a name and a size, no pixels.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect { get; internal set; }
	}
}
