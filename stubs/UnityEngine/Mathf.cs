// Stand-in for Unity's Mathf.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}
}
