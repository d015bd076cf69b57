// Jobs J17-J21 (healing, health packs, in-match panels, match end, shuriken) and the match-end rules.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchEndTests : Play
{
	/// <summary>
	/// S and X are panel path prefixes; S ends in a slash so Row can append
	/// "Rows/&lt;row&gt;/&lt;column&gt;".
	/// </summary>
	const string N = "Ninja(Clone)", P = "HealthPack_25_(Clone)", S = "GUI Manager/Statistics/", X = "GUI Manager/Exit";

	/// <summary>
	/// Each character of keys becomes one key press for player n, '!' standing for Mouse1, with 0.1
	/// s after each, so "SARE!" takes half a second.
	/// </summary>
	static void Cast(int n, string keys)
	{
		foreach(char c in keys)
		{
			Game.Key(n, c == '!' ? "Mouse1" : c.ToString());
			Game.Wait(0.1f);
		}
	}

	static void Walk(int n, float x, float z, float s)
	{
		Game.Mouse(n, x, z);
		Game.Key(n, "Mouse0");
		Game.Wait(s);
	}

	static int Chakra(int n) { return int.Parse(Text(n, "GUI Manager/Health/Label")); }
	static Vector3 At(int n, string path) { return Game.Find(n, path).transform.position; }
	static string Row(int n, int row, string col) { return Text(n, S + "Rows/" + row + "/" + col); }

	/// <summary>
	/// Both players must see the same result: the header texture named header, row 1 holding first
	/// and kills, and 0 kills in row 2.
	/// </summary>
	static void Ended(string header, string first, string kills)
	{
		for(int n = 1; n <= 2; n++)
		{
			Assert.True(Shown(n, S + "Header"));
			Assert.Equal(header, Game.Find(n, S + "Header").GetComponent<UITexture>().mainTexture.name);
			Assert.Equal(first, Row(n, 1, "Name"));
			Assert.Equal(kills, Row(n, 1, "Kills"));
			Assert.Equal("0", Row(n, 2, "Kills"));
		}
	}

	// The victim v spends its chakra on two Fireballs thrown behind it; the killer k runs up to it and hits it
	// with a Fireball (the killer's path may cross health packs, the victim's does not).
	static void Kill(int k, int v)
	{
		// With k = 1, x is 20: victim 2 aims at (40, -10), casts its seals and clicks twice, then
		// the killer runs with LeftShift for 5 s toward (18, -10) and throws at (20, -10); with k
		// = 2 every x changes sign.
		float x = k == 1 ? 20 : -20;
		Game.Mouse(v, 2 * x, -10);
		Cast(v, "SARE!!");
		Game.Press(k, "LeftShift");
		Walk(k, x * 0.9f, -10, 5);
		Game.Release(k, "LeftShift");
		Game.Mouse(k, x, -10);
		Cast(k, "SARE!");
	}

	[Fact]
	public void J17_Healing()
	{
		// Team mates: Healing Jutsu heals the host, Self Healing the Medic; then enemies: Life Leech.
		Match("Fire $1", "Medic $6", "Team A", "Max Chakra", "50");
		Game.Mouse(1, 0, -10);
		Cast(1, "SARE!");
		Cast(2, "AEZX!");
		Game.Wait(3);
		// The Fireball costs 20 of the host's 50 chakra, so 36 to 40 three seconds later shows
		// that player 2's team heal took effect.
		Assert.InRange(Chakra(1), 36, 40);
		Cast(2, "RCX!");
		Game.Wait(1);
		// Self Healing must bring the Medic back to the cap of 50 after it spent chakra on the
		// team heal.
		Assert.Equal(50, Chakra(2));
		Game.Reset();
		Match("Medic $6", "Fire $1", "Team B", "Max Chakra", "50");
		// Player 2 first walks up to (-17, -10) and hits the host with a Fireball, so the host has
		// room to gain.
		Walk(2, -17, -10, 8);
		Game.Mouse(2, -20, -10);
		Cast(2, "SARE!");
		// Both values are read just before the leech, which must move more than 10 chakra each way
		// within three seconds.
		int host = Chakra(1), foe = Chakra(2);
		Game.Mouse(1, -17, -10);
		Cast(1, "QVZAX!");
		Game.Wait(3);
		Assert.True(Chakra(1) > host + 10);
		Assert.True(Chakra(2) < foe - 10);
	}

	[Fact]
	public void J18_HealthPacks()
	{
		// Packs fall at random: a pack next to the chosen one may be taken too, each giving its 25%.
		Match("Fire $1", "Water $5", "Team B", "Max Chakra", "50");
		List<GameObject> packs = Game.FindAll(1, P);
		GameObject pack = packs[0];
		// away points from the nearest other pack to the chosen one, or is Vector3.forward when
		// only one pack fell; off lies 3 units past the pack in that direction.
		Vector3 p = pack.transform.position, away = packs.Count > 1 ? p - packs.Skip(1).OrderBy(g => Vector3.Distance(g.transform.position, p)).First().transform.position : Vector3.forward;
		Vector3 off = p + away.normalized * 3;
		Walk(1, p.x, p.z, 11);
		// Standing on the pack at full chakra for 11 s must leave it in place.
		Assert.Contains(pack, Game.FindAll(1, P));
		Game.Mouse(1, off.x, off.z);
		// Two Fireballs toward off spend 40 of the 50 chakra, so the next visit takes the pack.
		Cast(1, "SARE!SARE!");
		Walk(1, off.x, off.z, 1);
		Walk(1, p.x, p.z, 1);
		int taken = packs.Count - Game.FindAll(1, P).Count;
		Assert.DoesNotContain(pack, Game.FindAll(1, P));
		// Each pack gives 12.5, a quarter of 50, on top of about 10 left; with one pack taken the
		// range is 22.5 to 24.5.
		Assert.InRange(Chakra(1), 10 + 12.5f * taken, 12 + 12.5f * taken);
		Assert.Equal(packs.Count - taken, Game.FindAll(2, P).Count);
		Assert.DoesNotContain(Game.FindAll(2, P), g => g.transform.position == p);
	}

	[Fact]
	public void J19_InMatchPanels()
	{
		Match();
		Assert.True(Game.Click(1, "GUI Manager/Feedback/Close"));
		Assert.False(Shown(1, "GUI Manager/Feedback"));
		// Escape closes player 2's feedback panel without opening its exit panel.
		Game.Key(2, "Escape");
		Game.Key(1, "1");
		Game.Wait(0.5f);
		Assert.False(Shown(2, "GUI Manager/Feedback"));
		Assert.False(Shown(2, X));
		Assert.Equal(Vector3.zero, At(1, "GUI Manager/Helper"));
		// Key 2 slides the helper to x = -300 and brings the controls to the origin; Escape then
		// moves the controls to x = 300 without opening the exit panel.
		Game.Key(1, "2");
		Game.Wait(0.5f);
		Assert.Equal(new Vector3(-300, 0, 0), At(1, "GUI Manager/Helper"));
		Assert.Equal(Vector3.zero, At(1, "GUI Manager/Controls"));
		Game.Key(1, "Escape");
		Game.Wait(0.5f);
		Assert.Equal(new Vector3(300, 0, 0), At(1, "GUI Manager/Controls"));
		Assert.False(Shown(1, X));
		// A further Escape opens the exit panel; No closes it, and Yes sends the host to the main
		// menu while player 2's exit panel appears.
		Game.Key(1, "Escape");
		Game.Wait(0.1f);
		Assert.True(Game.Click(1, X + "/No"));
		Assert.False(Shown(1, X));
		Game.Key(1, "Escape");
		Game.Wait(0.1f);
		Assert.True(Game.Click(1, X + "/Yes"));
		Game.Wait(0.5f);
		Assert.True(Shown(1, "UI/Main"));
		Assert.True(Shown(2, X));
	}

	[Fact]
	public void J20_MatchEnd()
	{
		Match("Fire $1", "Water $5", "Team B", "Minutes", "00", "Seconds", "05");
		Game.Wait(5);
		Assert.Equal("00 : 00", Text(2, "GUI Manager/Timer/Time"));
		// After the 5 s match is over, move orders must leave both ninjas at x = 20 or -20.
		Game.Mouse(1, 0, -10);
		Game.Mouse(2, 0, -10);
		Game.Key(1, "Mouse0");
		Game.Key(2, "Mouse0");
		Game.Wait(2.5f);
		for(int n = 1; n <= 2; n++)
			Assert.All(Game.FindAll(n, N), g => Assert.Equal(20, System.Math.Abs(g.transform.position.x)));
		// In a draw without kills row 1 may hold either name, so it is read back and only the pair
		// of names is checked.
		Ended("Draw", Row(1, 1, "Name"), "0");
		Assert.Equal("Naruto Sasuke", string.Join(" ", new[] { Row(1, 1, "Name"), Row(1, 2, "Name") }.OrderBy(s => s)));
		Assert.Null(Game.Find(2, S + "Rows/3"));
	}

	[Fact]
	public void J21_Shuriken()
	{
		Match();
		Walk(1, 22, 0, 5);
		Vector3 s = At(1, "Shuriken(Clone)");
		Game.Wait(1);
		Assert.Equal(s, At(1, "Shuriken(Clone)"));
		// The shuriken must stay put for a second, within 1 of (22, -4.5, 0) and above y = -4.48.
		Assert.True(Vector3.Distance(s, new Vector3(22, -4.5f, 0)) < 1 && s.y > -4.48f);
	}

	[Theory]
	[InlineData(1, "Red Victory", "Naruto")]
	[InlineData(2, "Blue Victory", "Sasuke")]
	public void MatchEndsWhenATeamHasNoTickets(int k, string header, string killer)
	{
		Match("Fire $1", "Fire $1", "Team B", "Max Chakra", "50", "Red Tickets", "1", "Blue Tickets", "1");
		// With one ticket each a single kill ends the match; 3 - k is the other player.
		Kill(k, 3 - k);
		Game.Wait(2.5f);
		Ended(header, killer, "1");
	}

	[Fact]
	public void StatisticsAreSortedByKills()
	{
		Match("Fire $1", "Fire $1", "Team B", "Max Chakra", "50", "Minutes", "00", "Seconds", "10");
		Kill(1, 2);
		// Kill takes about 6.1 s (0.6 + 5 + 0.5), so 6 more passes the 10 s limit; with 20 red and
		// 19 blue tickets left the timer ends the match.
		Game.Wait(6);
		Ended("Red Victory", "Naruto", "1");
		Assert.Equal("1", Row(2, 2, "Deaths"));
	}

	[Fact]
	public void ClientLeavesInMatch()
	{
		Match("Fire $1", "Water $5", "Team B", "Minutes", "00", "Seconds", "05");
		// The first Escape closes the feedback panel, as in J19, and the second opens the exit
		// panel.
		Game.Key(2, "Escape");
		Game.Wait(0.1f);
		Game.Key(2, "Escape");
		Game.Wait(0.1f);
		Assert.True(Game.Click(2, X + "/Yes"));
		Game.Wait(0.5f);
		Assert.True(Shown(2, "UI/Main"));
		// The host drops the leaver's health bar and ninja at once, and once the match ends lists
		// only its own row.
		Assert.Null(Game.Find(1, "GUI Manager/Health Bars/1"));
		Assert.Single(Game.FindAll(1, N));
		Game.Wait(7);
		Assert.Equal("Naruto", Row(1, 1, "Name"));
		Assert.Null(Game.Find(1, S + "Rows/2"));
	}
}
