// Stand-in for Unity UI's Button: only its presence matters here.
namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
	}
}
