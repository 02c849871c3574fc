/*
 * Runs the client against a local server: it starts GameServer, creates the camera and
 * MultiplayerManager, and steps the engine until the shop catalogue arrives. It then logs in with
 * the first two arguments and prints the profile, shop items and recently met players. The server
 * is stopped on both exits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the engine: starts the web-service stand-in, starts the game's MultiplayerManager, logs in
/// with the email and password given and prints what the login brought.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		GameServer server = GameServer.Start();
		// The address is set before MultiplayerManager exists, because that manager's Start sends
		// the first request, which asks for the assets.
		Environment.SetEnvironmentVariable("GAME_API_URL", server.ApiUrl);

		new GameObject("Main Camera").AddComponent<Camera>();
		// AddComponent runs the singleton's Awake at once, and that call adds the other managers
		// to the same object.
		new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
		ItemHandler shop = Singleton<ItemHandler>.Instance;
		// Steps the engine until the categories are filled; if they never arrive, this loop does
		// not end.
		while (shop.CategoryItems.Count == 0)
		{
			EngineHost.Step();
		}

		// args needs at least two entries, the email and then the password, or this throws
		// IndexOutOfRangeException.
		MultiplayerManager.LoginHandler.Login(new LoginData(args[0], args[1], 2));
		EngineHost.Run(0.5f);

		UserProfileData player = MultiplayerManager.Profiles.UserProfileData;
		if (player == null)
		{
			Console.WriteLine("\nLogin refused: see the ExceptionHandler error above.");
			server.Stop();
			return;
		}

		Console.WriteLine("\nPlayer: " + player.displayName + ", " + shop.BattleCoins + " battle coins, rating " + player.rating + ", league " + Singleton<Leagues>.Instance.GetLeagueId(player.rating));
		Print("Avatars", shop.AvatarItems);
		Print("Setup slots", shop.SlotItems);
		Print("Unit styles", shop.UnitItems);
		Print("Backgrounds", shop.BackgroundItems);
		Print("Remove ads", shop.RemoveAdsItems);
		Print("Battle coins", shop.BattleCoinsItems);
		Console.WriteLine("Recently met:");
		foreach (ProfileData profile in MultiplayerManager.Profiles.RecentlyMetList)
		{
			// The last-online date holds Unix seconds and is turned into a UTC time here.
			Console.WriteLine("  " + profile.displayName + " (rating " + profile.rating + ", last on line " + DateTimeOffset.FromUnixTimeSeconds(profile.unixLastOnlineDate).UtcDateTime + ")");
		}
		server.Stop();
	}

	private static void Print<T>(string title, List<T> items) where T : Item
	{
		Console.WriteLine(title + ":");
		foreach (Item item in items)
		{
			// Ownership is asked of ItemHandler by id, not read from the item's owned field.
			Console.WriteLine("  item " + item.itemId + ": " + item.amount + " for " + item.cost + (Singleton<ItemHandler>.Instance.UserHasItem(item.itemId) ? ", owned" : ""));
		}
	}
}
