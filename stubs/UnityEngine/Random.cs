// Stand-in for Unity's Random.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max) => generator.Next(min, max);
	}
}
