// Replacement for the iTween tweening library, written from its callers: src/MenuBase.cs, src/Notification.cs and src/MessageButtonIndicator.cs.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutBack,
		easeOutExpo,
		easeOutCubic,
		linear
	}

	private Func<Vector3> readStart;
	private Action<Vector3> write;
	private Vector3 start;
	private Vector3 end;
	private float delay;
	private float duration;
	private EaseType easeType;
	private string onComplete;
	private GameObject completeTarget;
	private float clock;
	private bool begun;

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, () => target.transform.localScale, value => target.transform.localScale = value, (Vector3)args["scale"]);
	}

	// Always moves localPosition: the callers pass islocal, and space is ignored.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, () => target.transform.localPosition, value => target.transform.localPosition = value, (Vector3)args["position"]);
	}

	// The value runs in x; each step hands it to onupdate.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Vector3 from = new Vector3(Convert.ToSingle(args["from"]), 0, 0);
		Vector3 to = new Vector3(Convert.ToSingle(args["to"]), 0, 0);
		string onUpdate = (string)args["onupdate"];
		// Onupdate always goes to the tweened object here; iTween sends it to onupdatetarget when
		// that key is given.
		Launch(target, args, () => from, value => Send(target, onUpdate, new object[] { value.x }), to);
	}

	private static void Launch(GameObject target, Hashtable args, Func<Vector3> readStart, Action<Vector3> write, Vector3 end)
	{
		// Each call adds its own component, so two tweens on one object run side by side; iTween
		// ends an older conflicting tween on that object.
		iTween tween = target.AddComponent<iTween>();
		tween.readStart = readStart;
		tween.write = write;
		tween.end = end;
		// Without a time key Convert gives 0, so the tween jumps to its end on the first step;
		// iTween defaults to one second.
		tween.duration = Convert.ToSingle(args["time"]);
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = EaseType.easeOutExpo;
		if (args.ContainsKey("easetype"))
		{
			object easeType = args["easetype"];
			tween.easeType = easeType is EaseType ? (EaseType)easeType : Enum.Parse<EaseType>((string)easeType);
		}
		tween.onComplete = (string)args["oncomplete"];
		tween.completeTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
	}

	private void Update()
	{
		clock += Time.deltaTime;
		if (clock < delay)
		{
			return;
		}
		if (!begun)
		{
			start = readStart();
			begun = true;
		}
		float progress = duration > 0 ? (clock - delay) / duration : 1f;
		if (progress < 1f)
		{
			write(start + (end - start) * Ease(progress));
			return;
		}
		write(end);
		if (onComplete != null)
		{
			Send(completeTarget, onComplete, new object[0]);
		}
		Destroy(this);
	}

	private float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.easeOutBack:
				const float overshoot = 1.70158f;
				float u = t - 1f;
				return u * u * ((overshoot + 1f) * u + overshoot) + 1f;
			case EaseType.easeOutExpo:
				return 1f - MathF.Pow(2f, -10f * t);
			case EaseType.easeOutCubic:
				float v = 1f - t;
				return 1f - v * v * v;
			default:
				return t;
		}
	}

	// Calls the named method, public or not, on every behaviour of the target that declares one
	// taking these arguments.
	private static void Send(GameObject target, string method, object[] arguments)
	{
		Type[] parameterTypes = new Type[arguments.Length];
		for (int i = 0; i < arguments.Length; i++)
		{
			parameterTypes[i] = arguments[i].GetType();
		}
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			for (Type type = behaviour.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameterTypes, null);
				if (info != null)
				{
					info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
					break;
				}
			}
		}
	}
}
