// Plays the game through the start's own levels and its driver (Game), as the console does.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	/// <summary>
	/// GetTempFileName creates the file; it is deleted below so the game starts with no saved
	/// prefs.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	protected Play()
	{
		Game.Reset();
		Game.Setup();
		File.Delete(prefs);
		Engine.prefsPath = prefs;
	}

	public void Dispose()
	{
		// This also removes any prefs the test wrote.
		Game.Reset();
		File.Delete(prefs);
	}

	protected static string Text(int n, string path) { return Game.Find(n, path).GetComponent<UILabel>().text; }
	protected static string Field(int n, string path) { return Game.Find(n, path).GetComponent<UIInput>().value; }
	/// <summary>
	/// A missing object counts as hidden, and so does a child under a hidden parent.
	/// </summary>
	protected static bool Shown(int n, string path) { GameObject go = Game.Find(n, path); return go != null && go.activeInHierarchy; }

	protected static void Host(string name = "Naruto", string password = "")
	{
		Game.Click(1, "UI/Main/Create");
		Game.Type(1, "UI/Create/Nickname", name);
		// An empty password means none, and the toggle is left alone.
		if(password != "")
		{
			Game.Click(1, "UI/Create/Password Toggle");
			Game.Type(1, "UI/Create/Password", password);
		}
		Game.Click(1, "UI/Create/Create");
		Game.Wait(0.1f);
	}

	protected static void Join(int n, string name = "Sasuke", string ip = "127.0.0.1", string password = "")
	{
		Game.Click(n, "UI/Main/Join");
		Game.Type(n, "UI/Join/Nickname", name);
		Game.Type(n, "UI/Join/IP", ip);
		if(password != "")
		{
			Game.Click(n, "UI/Join/Password Toggle");
			Game.Type(n, "UI/Join/Password", password);
		}
		Game.Click(n, "UI/Join/Join");
		Game.Wait(0.2f);
	}

	// Player 1 hosts, player 2 joins; each takes a side ("Team A" or "Team B") and a ninja type, both are ready
	// and the host starts: when it returns both ninjas stand at their spawn points. Settings are (field, value) pairs.
	protected static void Match(string hostType = "Fire $1", string clientType = "Water $5", string clientSide = "Team B", params string[] settings)
	{
		Host();
		Join(2);
		// An unpaired last setting is ignored.
		for(int i = 0; i + 1 < settings.Length; i += 2)
			Game.Type(1, "UI/Lobby/" + settings[i], settings[i + 1]);
		Game.Click(1, "UI/Lobby/Team A");
		Game.Wait(0.1f);
		Game.Click(2, "UI/Lobby/" + clientSide);
		Game.Wait(0.2f);
		// In Team A the client takes row 2 after the host; in Team B it takes row 1.
		string clientRow = "UI/Lobby/" + clientSide + " Rows/Row" + (clientSide == "Team A" ? 2 : 1);
		// The types are chosen before the ready clicks because being ready locks them (J8).
		Game.Select(1, "UI/Lobby/Team A Rows/Row1/Popup List", hostType);
		Game.Select(2, clientRow + "/Popup List", clientType);
		Game.Wait(0.2f);
		Game.Click(1, "UI/Lobby/Team A Rows/Row1/Toggle");
		Game.Click(2, clientRow + "/Toggle");
		Game.Wait(0.3f);
		Game.Click(1, "UI/Lobby/Start");
		// This wait lets Map1 load and both ninjas spawn.
		Game.Wait(1.5f);
	}
}
