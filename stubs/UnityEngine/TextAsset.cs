// Stand-in for Unity's TextAsset: the text of a resource file.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
