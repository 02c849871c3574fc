// Stand-in for Unity's WaitForSeconds: yielded from a coroutine to pause it in simulated time.
namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
