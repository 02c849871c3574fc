using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: a camera and the MultiplayerManager object, run for a few
/// frames; clears the engine after each test.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		EngineHost.Clear();
		ApiManager.PurchaseAPI = new PurchaseAPI();
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
		EngineHost.Run(0.2f);
	}

	public virtual void Dispose()
	{
		EngineHost.Clear();
	}

	protected static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go.AddComponent<T>();
	}

	protected static GameObject Child(string name, GameObject parent)
	{
		return Add<RectTransform>(name, parent).gameObject;
	}

	// A scene sets serialized fields, private ones too.
	protected static void Set(object target, string field, object value)
	{
		Type type = target.GetType();
		while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
		{
			type = type.BaseType;
		}
		type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
