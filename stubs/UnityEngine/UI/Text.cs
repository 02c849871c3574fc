// Stand-in for Unity UI's Text: holds a string, draws nothing.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}
}
