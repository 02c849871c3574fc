// Stand-in for Unity's Coroutine: a running enumerator with its nested enumerators and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Coroutine
	{
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private int resumeFrame;
		private double resumeTime;

		internal Coroutine(IEnumerator routine) => stack.Push(routine);

		internal bool finished => stack.Count == 0;

		internal void Tick()
		{
			// The small tolerance keeps float rounding of the clock from costing a whole frame.
			if (EngineHost.frame >= resumeFrame && EngineHost.clock + 1e-6 >= resumeTime)
			{
				Resume();
			}
		}

		internal void Resume()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				resumeFrame = EngineHost.frame + 1;
				resumeTime = top.Current is WaitForSeconds wait ? EngineHost.clock + wait.seconds : 0;
				return;
			}
		}
	}
}
