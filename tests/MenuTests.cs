/*
 * Tests for the title menu, the create and join screens and the lobby, with up to seven players
 * acting through Game clicks, typed fields and popup choices. Each test then reads, for every
 * player concerned, which panels are shown and what labels and fields hold. Row and Name turn a
 * lobby side and row number into a widget path: spectator rows keep the name in a Label child,
 * team rows under Sprite/Name. Restart resets and sets up the game again so that values saved by
 * the earlier run can be checked.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	const string L = "UI/Lobby/";

	/// <summary>
	/// Row("Team A", 2) gives "UI/Lobby/Team A Rows/Row2".
	/// </summary>
	static string Row(string side, int row) { return L + side + " Rows/Row" + row; }
	static string Name(int n, string side, int row) { return Text(n, Row(side, row) + (side == "Spectator" ? "/Label" : "/Sprite/Name")); }
	/// <summary>
	/// The click's result is dropped, so a refused side change shows only in later asserts.
	/// </summary>
	static void Side(int n, string side) { Game.Click(n, L + side); Game.Wait(0.1f); }

	// The next start of the program: new copies, the same prefs file read again.
	static void Restart()
	{
		Game.Reset();
		Game.Setup();
	}

	[Fact]
	public void J1_MenuNavigation()
	{
		Game.Click(1, "UI/Main/Create");
		Assert.True(Shown(1, "UI/Create") && !Shown(1, "UI/Main"));
		Game.Click(1, "UI/Create/Back");
		Game.Click(1, "UI/Main/Join");
		Assert.True(Shown(1, "UI/Join") && !Shown(1, "UI/Main") && !Shown(1, "UI/Create"));
		Game.Click(1, "UI/Join/Back");
		Assert.True(Shown(1, "UI/Main") && !Shown(1, "UI/Join"));
	}

	[Fact]
	public void J2_Quit()
	{
		// Player 2 is created first so its quit flag can be shown to stay false.
		Game.Player(2);
		Game.Click(1, "UI/Main/Exit");
		Assert.True(Game.Player(1).quit);
		Assert.False(Game.Player(2).quit);
	}

	[Fact]
	public void J3_PasswordField()
	{
		Game.Click(1, "UI/Main/Create");
		Assert.False(Shown(1, "UI/Create/Password"));
		Game.Click(1, "UI/Create/Password Toggle");
		Assert.True(Game.Type(1, "UI/Create/Password", "secret"));
		// The typed password must be gone once the field is hidden and shown again.
		Game.Click(1, "UI/Create/Password Toggle");
		Assert.False(Shown(1, "UI/Create/Password"));
		Game.Click(1, "UI/Create/Password Toggle");
		Assert.True(Shown(1, "UI/Create/Password"));
		Assert.Equal("", Field(1, "UI/Create/Password"));
	}

	[Fact]
	public void J4_HostAGame()
	{
		Host("Na");
		// After Host("Na") the create screen is still up; the full nickname and Create then open
		// the lobby.
		Assert.True(Shown(1, "UI/Create") && !Shown(1, "UI/Lobby"));
		Game.Type(1, "UI/Create/Nickname", "Naruto");
		Game.Click(1, "UI/Create/Create");
		Game.Wait(0.1f);
		Assert.True(Shown(1, "UI/Lobby") && !Shown(1, "UI/Create"));
		Assert.Equal("[FFB517]Server IP: [FFFFFF]127.0.0.1   [FFB517]Game Mode: [FFFFFF]Team Deathmatch   [FFB517]Map: [FFFFFF]Map1", Text(1, L + "Info"));
		Assert.True(Shown(1, Row("Spectator", 1)));
		Assert.Equal("Naruto", Name(1, "Spectator", 1));
		Restart();
		Game.Click(1, "UI/Main/Create");
		// After a restart the nickname must come back from the saved prefs.
		Assert.Equal("Naruto", Field(1, "UI/Create/Nickname"));
	}

	[Fact]
	public void J5_JoinAGame()
	{
		Host("Naruto", "pw");
		// A wrong password and an unreachable address each end on the feedback panel with their
		// own message.
		Join(3, "Kakashi", password: "bad");
		Assert.True(Shown(3, "UI/Feedback"));
		Assert.Equal("InvalidPassword", Text(3, "UI/Feedback/Label"));
		Join(4, ip: "10.0.0.9", password: "pw");
		Assert.Equal("ConnectionFailed", Text(4, "UI/Feedback/Label"));
		Join(2, password: "pw");
		Assert.True(Shown(2, "UI/Lobby") && !Shown(2, "UI/Feedback"));
		// Clients see the owner's name where the host sees its address.
		Assert.Equal("[FFB517]Server Owner: [FFFFFF]Naruto   [FFB517]Game Mode: [FFFFFF]Team Deathmatch   [FFB517]Map: [FFFFFF]Map1", Text(2, L + "Info"));
		foreach(int n in new[] { 1, 2 })
		{
			Assert.Equal("Naruto", Name(n, "Spectator", 1));
			Assert.True(Shown(n, Row("Spectator", 2)) && !Shown(n, Row("Spectator", 3)));
			Assert.Equal("Sasuke", Name(n, "Spectator", 2));
		}
		Restart();
		Game.Click(1, "UI/Main/Join");
		// Player 1's join screen shows the nickname and address of the last successful join, made
		// by player 2.
		Assert.Equal("Sasuke", Field(1, "UI/Join/Nickname"));
		Assert.Equal("127.0.0.1", Field(1, "UI/Join/IP"));
	}

	[Fact]
	public void J6_ChooseASide()
	{
		Host();
		Join(2);
		Side(1, "Team A");
		Side(2, "Team B");
		foreach(int n in new[] { 1, 2 })
		{
			Assert.True(Shown(n, Row("Team A", 1)) && Shown(n, Row("Team B", 1)));
			Assert.Equal("Naruto", Name(n, "Team A", 1));
			Assert.Equal("Sasuke", Name(n, "Team B", 1));
			// Taking a team side removes the player from the spectator rows.
			Assert.False(Shown(n, Row("Spectator", 1)) || Shown(n, Row("Spectator", 2)));
		}
		Side(2, "Spectators");
		Assert.False(Shown(1, Row("Team B", 1)));
		Assert.True(Shown(1, Row("Spectator", 1)));
		Assert.Equal("Sasuke", Name(1, "Spectator", 1));
	}

	[Fact]
	public void J7_NinjaType()
	{
		Host();
		Join(2);
		Side(1, "Team A");
		Side(2, "Team A");
		// Player 2 cannot change the popup in player 1's row.
		Assert.False(Game.Select(2, Row("Team A", 1) + "/Popup List", "Wind $2"));
		Game.Select(2, Row("Team A", 2) + "/Popup List", "Water $5");
		Game.Select(1, Row("Team A", 1) + "/Popup List", "Medic $6");
		Game.Wait(0.1f);
		foreach(int n in new[] { 1, 2 })
		{
			Assert.Equal("Medic $6", Game.Find(n, Row("Team A", 1) + "/Popup List").GetComponent<UIPopupList>().value);
			Assert.Equal("Water $5", Game.Find(n, Row("Team A", 2) + "/Popup List").GetComponent<UIPopupList>().value);
		}
	}

	[Fact]
	public void J8_Ready()
	{
		Host();
		Join(2);
		Side(1, "Team A");
		Side(2, "Team B");
		Game.Click(1, Row("Team A", 1) + "/Toggle");
		Game.Wait(0.2f);
		Assert.True(Game.Find(2, Row("Team A", 1) + "/Toggle").GetComponent<UIToggle>().value);
		// Once ready, the host's own popup is locked; Start shows only on the host, only when both
		// sides are ready, and goes away when one becomes a spectator.
		Assert.False(Game.Select(1, Row("Team A", 1) + "/Popup List", "Wind $2"));
		Assert.False(Shown(1, L + "Start"));
		Game.Click(2, Row("Team B", 1) + "/Toggle");
		Game.Wait(0.2f);
		Assert.True(Shown(1, L + "Start"));
		Assert.False(Shown(2, L + "Start"));
		Side(2, "Spectators");
		Game.Wait(0.1f);
		Assert.False(Shown(1, L + "Start"));
	}

	[Fact]
	public void J9_GameSettings()
	{
		Host();
		Join(2);
		Game.Type(1, L + "Max Chakra", "600");
		Game.Type(1, L + "Minutes", "7");
		Game.Wait(0.1f);
		// 600 is held to 500 and "7" shown as "07"; only the host may type, and a late joiner
		// receives the values.
		Assert.False(Game.Type(2, L + "Max Chakra", "200"));
		Join(3, "Kakashi");
		foreach(int n in new[] { 1, 2, 3 })
		{
			Assert.Equal("500", Field(n, L + "Max Chakra"));
			Assert.Equal("07", Field(n, L + "Minutes"));
		}
	}

	[Fact]
	public void J10_LeaveTheLobby()
	{
		Host();
		Join(2);
		Join(3, "Kakashi");
		Game.Click(3, L + "Back");
		Game.Wait(0.1f);
		Assert.True(Shown(3, "UI/Join") && !Shown(3, "UI/Lobby"));
		// A client leaving frees its spectator row; the host leaving sends itself to the create
		// screen and the client to feedback with "Disconnected".
		Assert.False(Shown(1, Row("Spectator", 3)));
		Assert.True(Shown(1, Row("Spectator", 2)));
		Game.Click(1, L + "Back");
		Game.Wait(0.1f);
		Assert.True(Shown(1, "UI/Create") && !Shown(1, "UI/Lobby"));
		Assert.True(Shown(2, "UI/Feedback") && !Shown(2, "UI/Lobby"));
		Assert.Equal("Disconnected", Text(2, "UI/Feedback/Label"));
	}

	[Fact]
	public void FullSideLeavesThePlayerWhereTheyWere()
	{
		Host();
		for(int n = 2; n <= 7; n++)
			Join(n, "Pl" + n);
		for(int n = 1; n <= 7; n++)
			Side(n, "Team A");
		// Team A holds six, so the seventh player stays in spectator row 7, as the host and player
		// 7 both see.
		foreach(int n in new[] { 1, 7 })
		{
			Assert.Equal("Pl6", Name(n, "Team A", 6));
			Assert.True(Shown(n, Row("Spectator", 7)));
			Assert.Equal("Pl7", Name(n, "Spectator", 7));
		}
	}

	[Fact]
	public void SettingsClampedAtMinAndMaxAndNonNumbers()
	{
		Host();
		Join(2);
		// Triples of field, typed text and the value both players must then see: numbers are held
		// within each field's range, a non-number or empty entry gives the lowest value, and
		// Seconds keep two digits.
		string[] cases = {
			"Max Chakra", "49", "50", "Max Chakra", "501", "500", "Max Chakra", "abc", "50",
			"Cooldown", "0", "1", "Cooldown", "11", "10", "Minutes", "31", "30", "Seconds", "-1", "00",
			"Seconds", "60", "59", "Red Tickets", "0", "1", "Blue Tickets", "101", "100",
			"Spawn Time", "", "1", "Spawn Time", "31", "30", "Spawn Time", "12", "12" };
		for(int i = 0; i < cases.Length; i += 3)
		{
			Game.Type(1, L + cases[i], cases[i + 1]);
			Game.Wait(0.04f);
			Assert.Equal(cases[i + 2], Field(1, L + cases[i]));
			Assert.Equal(cases[i + 2], Field(2, L + cases[i]));
		}
	}

	[Fact]
	public void ClientLeavingInTheLobbyFreesItsRowAndPlace()
	{
		Host();
		Join(2);
		Join(3, "Kakashi");
		Side(1, "Team A");
		Side(2, "Team A");
		Side(3, "Team B");
		Game.Click(1, Row("Team A", 1) + "/Toggle");
		Game.Click(3, Row("Team B", 1) + "/Toggle");
		Game.Wait(0.2f);
		// Start stays hidden while player 2 on Team A is not ready; once it leaves, its row is
		// gone for everyone and Start appears.
		Assert.False(Shown(1, L + "Start"));
		Game.Click(2, L + "Back");
		Game.Wait(0.2f);
		Assert.False(Shown(1, Row("Team A", 2)) || Shown(3, Row("Team A", 2)));
		Assert.True(Shown(1, L + "Start"));
		Join(4, "Gaara");
		// A newcomer fills the freed row 2 only after it chooses Team A.
		Assert.False(Shown(4, Row("Team A", 2)));
		Side(4, "Team A");
		Assert.True(Shown(1, Row("Team A", 2)));
		Assert.Equal("Gaara", Name(1, "Team A", 2));
	}
}
