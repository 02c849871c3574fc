using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: the web-service stand-in, a camera and the MultiplayerManager
/// object, run until the catalogue is in; clears the engine and stops the server after each test.
/// The log is kept in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameServer Server = GameServer.Start();
	protected StringWriter Log = new StringWriter();
	private TextWriter _console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(Log);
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
		Console.SetOut(_console);
	}

	protected static ItemHandler Shop
	{
		get { return Singleton<ItemHandler>.Instance; }
	}

	protected static void Login(string name, string password = null)
	{
		MultiplayerManager.LoginHandler.Login(new LoginData(name + "@example.com", password ?? name + "-pass", 2));
		EngineHost.Run(0.3f);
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

	protected static Text Label(string name, GameObject parent)
	{
		return Add<Text>(name, parent);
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
