/*
 * The start object. When its singleton wakes, it adds each manager as a component of its own
 * GameObject, and the static properties reach them through Singleton instances. Start then asks
 * the service for the assets on the object's first frame.
 */
using UnityEngine;

/// <summary>
/// The start object: holds the managers and asks for the shop catalogue before login.
/// </summary>
public class MultiplayerManager : Singleton<MultiplayerManager>
{
	public static Services Service
	{
		get { return Singleton<Services>.Instance; }
	}

	public static ConnectionHandler Connection
	{
		get { return Singleton<ConnectionHandler>.Instance; }
	}

	public static SmartfoxComponent Smartfox
	{
		get { return Singleton<SmartfoxComponent>.Instance; }
	}

	public static LoginHandler LoginHandler
	{
		get { return Singleton<LoginHandler>.Instance; }
	}

	public static MessageHandler Messages
	{
		get { return Singleton<MessageHandler>.Instance; }
	}

	public static BattleHandler Battle
	{
		get { return Singleton<BattleHandler>.Instance; }
	}

	public static Profiles Profiles
	{
		get { return Singleton<Profiles>.Instance; }
	}

	public override void SingletonAwake()
	{
		// Services comes before the handlers whose SingletonAwake subscribes to it; if it were
		// added later, Instance would find none and would create Services on a GameObject of its
		// own.
		gameObject.AddComponent<Services>();
		gameObject.AddComponent<ConnectionHandler>();
		gameObject.AddComponent<SmartfoxComponent>();
		gameObject.AddComponent<LoginHandler>();
		gameObject.AddComponent<MessageHandler>();
		gameObject.AddComponent<BattleHandler>();
		gameObject.AddComponent<ExceptionHandler>();
		gameObject.AddComponent<Profiles>();
		gameObject.AddComponent<Leagues>();
		gameObject.AddComponent<ItemHandler>();
		gameObject.AddComponent<ResizeManager>();
	}

	private void Start()
	{
		Service.GetAssets();
	}

	public void LeaveRoom()
	{
		Smartfox.LeaveRoom();
	}
}
