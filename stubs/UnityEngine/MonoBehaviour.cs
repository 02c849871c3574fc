// Stand-in for Unity's MonoBehaviour: lifecycle messages found by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Component
	{
		private const BindingFlags MessageFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal bool awoken;
		internal bool started;
		private readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal bool running => !doomed && !gameObject.doomed && gameObject.activeInHierarchy;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// As in Unity, an inactive object cannot start coroutines.
			if (!gameObject.activeInHierarchy)
			{
				return null;
			}
			Coroutine coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			coroutine.Resume();
			if (coroutine.finished)
			{
				coroutines.Remove(coroutine);
			}
			return coroutine;
		}

		public void StopAllCoroutines() => coroutines.Clear();

		internal void Awaken()
		{
			awoken = true;
			CallMessage("Awake");
		}

		internal void BeginRunning()
		{
			started = true;
			if (CallMessage("Start") is IEnumerator routine)
			{
				StartCoroutine(routine);
			}
		}

		internal void AdvanceCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				// A coroutine stepped earlier in this loop may have stopped the others or deactivated the object.
				if (running && coroutines.Contains(coroutine))
				{
					coroutine.Tick();
				}
			}
			coroutines.RemoveAll(c => c.finished);
		}

		internal object CallMessage(string method, params object[] args)
		{
			Type type = GetType();
			if (!messages.TryGetValue((type, method), out MethodInfo info))
			{
				Type[] parameters = args.Select(a => a.GetType()).ToArray();
				// The most-derived declaration wins, even over a private method of the same name in a base class.
				for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					info = t.GetMethod(method, MessageFlags, null, parameters, null);
				}
				messages[(type, method)] = info;
			}
			return info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
