using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: the web-service stand-in, a camera and the MultiplayerManager
/// object, run until the catalogue is in; clears the engine and stops the server after each test.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameServer Server = GameServer.Start();

	protected GameTest()
	{
		EngineHost.Clear();
		ApiManager.PurchaseAPI = new PurchaseAPI();
		Environment.SetEnvironmentVariable("GAME_API_URL", Server.ApiUrl);
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
		EngineHost.Run(0.2f);
	}

	public void Dispose()
	{
		EngineHost.Clear();
		Server.Stop();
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
