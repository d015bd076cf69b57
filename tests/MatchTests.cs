// Jobs J11-J16 (the match on Map1) and the rules they rest on: jutsu recognition, chakra, damage, death.
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : Play
{
	/// <summary>
	/// Q ends in a slash so the queue slot numbers 1 to 6 can be appended.
	/// </summary>
	const string G = "GUI Manager/", Q = G + "Hand Seals/Seals Queue/", JN = G + "Hand Seals/Jutsu Name", HL = G + "Health/Label";

	/// <summary>
	/// The ninja in player n's scene whose tag equals type, such as "Fire"; null when none matches.
	/// </summary>
	static GameObject Ninja(int n, string type) { return Game.FindAll(n, "Ninja(Clone)").Find(g => g.tag == type); }
	static Vector3 At(int n, string type) { return Ninja(n, type).transform.position; }
	static Animator Anim(int n, string type) { return Ninja(n, type).GetComponentInChildren<Animator>(); }
	static float Slider(int n, string path) { return Game.Find(n, G + path).GetComponent<UISlider>().value; }
	static string Sprite(int n, string path) { return Game.Find(n, path).GetComponent<UISprite>().spriteName; }
	static int Count(int n, string path) { return Game.FindAll(n, path).Count; }
	/// <summary>
	/// Passes when got lies within tol of want, both ends included.
	/// </summary>
	static void Is(float want, float got, float tol = .003f) { Assert.InRange(got, want - tol, want + tol); }
	/// <summary>
	/// Only x and z are compared; height is ignored.
	/// </summary>
	static void Near(float x, float z, Vector3 p, float tol = .3f) { Is(x, p.x, tol); Is(z, p.z, tol); }
	static void Go(int n, float x, float z) { Game.Mouse(n, x, z); Game.Key(n, "Mouse0"); }
	static void Cast(int n, float x, float z) { Game.Mouse(n, x, z); Game.Key(n, "Mouse1"); Game.Wait(.1f); }
	/// <summary>
	/// All keys go in at once, then 0.04 s passes per key: 0.16 s for "SARE".
	/// </summary>
	static void Seals(int n, string keys) { foreach(char c in keys) Game.Key(n, c.ToString()); Game.Wait(.04f * keys.Length); }
	/// <summary>
	/// Sprite names of the shown slots in order, joined by spaces; an empty queue gives "".
	/// </summary>
	static string Queue(int n) { return string.Join(" ", Enumerable.Range(1, 6).Where(i => Shown(n, Q + i)).Select(i => Sprite(n, Q + i))); }

	[Fact]
	public void J11_StartTheMatch()
	{
		Match("Fire $1", "Water $5", "Team B", "Minutes", "02", "Blue Tickets", "7");
		int packs = Count(1, "HealthPack_25_(Clone)");
		// Between 2 and 4 packs fall at the start, and 2 to 4 more by 20.1 s later.
		Assert.InRange(packs, 2, 4);
		for(int n = 1; n <= 2; n++)
		{
			UILabel red = Game.Find(n, G + "Player List/PlayerRow1/Name").GetComponent<UILabel>();
			UILabel blue = Game.Find(n, G + "Player List/PlayerRow7/Name").GetComponent<UILabel>();
			// Row 1 is the first red row and row 7 the first blue one; red names are tinted red,
			// blue names blue.
			Assert.Equal("Naruto Sasuke", red.text + " " + blue.text);
			Assert.True(red.color.r > .5f && red.color.b == 0 && blue.color.b > .5f && blue.color.r == 0);
			Assert.Equal(n == 1 ? "Fire" : "Water", Sprite(n, G + "Hand Seals/Ninja Tag"));
			Assert.Equal(n == 1 ? "Flamethrower Jutsu,Fireball Jutsu,Fire Wall Jutsu" : "Water Stream Jutsu,Water Ball Jutsu,Water Wall Jutsu",
				string.Join(",", Game.Find(n, G + "Helper").transform.Cast<Transform>().Select(t => t.Find("Jutsu Name").GetComponent<UILabel>().text)));
			// Red tickets were not set and show 20; blue shows the 7 typed.
			Assert.Equal("02 : 00 20 7", Text(n, G + "Timer/Time") + " " + Text(n, G + "Timer/Red") + " " + Text(n, G + "Timer/Blue"));
			Near(-20, -10, At(n, "Fire"), 0);
			Near(20, -10, At(n, "Water"), 0);
			Is(90, Ninja(n, "Fire").transform.eulerAngles.y, .1f);
			Assert.Equal("Red", Ninja(n, "Fire").GetComponentInChildren<SkinnedMeshRenderer>().material.name);
			Assert.Equal("Blue", Ninja(n, "Water").GetComponentInChildren<SkinnedMeshRenderer>().material.name);
			Assert.Equal(packs, Count(n, "HealthPack_25_(Clone)"));
		}
		Game.Wait(20.1f);
		Assert.Equal("01 : 40", Text(2, G + "Timer/Time"));
		Assert.InRange(Count(2, "HealthPack_25_(Clone)") - packs, 2, 4);
		// A player who joins the running match loads Map1 before the buffered calls reach its objects.
		Join(3, "Kakashi");
		Assert.Equal("Naruto Sasuke", Text(3, G + "Player List/PlayerRow1/Name") + " " + Text(3, G + "Player List/PlayerRow7/Name"));
	}

	[Fact]
	public void J12_Move()
	{
		Match();
		Transform f = Ninja(1, "Fire").transform;
		// Running covers 40 units in 4 s and walking 20 in the next 4: 10 and 5 units per second.
		Game.Press(1, "LeftShift");
		Go(1, -100, -10);
		Game.Wait(4);
		Near(-60, -10, f.position);
		Is(270, f.eulerAngles.y, .1f);
		Is(.96f, Slider(1, "Health/Bar"));
		Game.Release(1, "LeftShift");
		Game.Wait(4);
		Near(-80, -10, f.position);
		Is(.97f, Slider(1, "Health/Bar"));
		Game.Mouse(1, 0, -10);
		Game.Press(1, "Mouse1");
		Game.Wait(2);
		Game.Release(1, "Mouse1");
		Is(.98f, Slider(1, "Health/Bar"));
		Camera cam = Game.Find(1, "Main Camera").GetComponent<Camera>();
		// Each scroll changes the field of view by 10 within 40 to 60: from 60, up gives 50, 40,
		// 40 and down gives 50, 60, 60.
		for(int i = 0; i < 6; i++)
		{
			Game.Scroll(1, i < 3 ? 1 : -1);
			Game.Wait(.04f);
			Is(new[] { 50, 40, 40, 50, 60, 60 }[i], cam.fieldOfView, .01f);
		}
		// Holding Mouse1 toward (0, -10) turns the ninja to face +x (90 degrees) without moving
		// it.
		Near(-80, -10, f.position);
		Is(90, f.eulerAngles.y, .1f);
	}

	[Fact]
	public void J13_OthersSeeIt()
	{
		Match();
		Go(1, -30, -10);
		Go(2, 20, 0);
		Game.Wait(1);
		// f is player 2's copy of the host's ninja, w the host's copy of player 2's.
		Transform f = Ninja(2, "Fire").transform, w = Ninja(1, "Water").transform;
		Near(At(1, "Fire").x, -10, f.position, .2f);
		Near(20, At(2, "Water").z, w.position, .2f);
		Is(270, f.eulerAngles.y, .5f);
		Is(0, w.eulerAngles.y, .5f);
		Assert.True(Anim(2, "Fire").GetBool("run") && Anim(1, "Water").GetBool("run"));
		Game.Wait(1.5f);
		// The host's ninja stops 0.5 short of the clicked x of -30.
		Near(-29.5f, -10, f.position, .01f);
		Assert.False(Anim(2, "Fire").GetBool("run"));
		// E is the third seal (Tiger after Rat and Ox), so the remote animator shows index 2 with
		// layer 1 at full weight.
		Game.Key(1, "E");
		Game.Wait(.1f);
		Is(1, Anim(2, "Fire").GetLayerWeight(1));
		Is(2, Anim(2, "Fire").GetFloat("index"));
	}

	[Fact]
	public void J14_HandSeals()
	{
		Match("Fire $1", "Water $5", "Team B", "Cooldown", "2", "Minutes", "00", "Seconds", "10");
		Seals(1, "SAR");
		Assert.Equal("Snake Dragon Rabbit", Queue(1));
		Assert.False(Shown(1, JN));
		Seals(1, "E");
		Assert.Equal("Snake Dragon Rabbit Tiger", Queue(1));
		Assert.Equal("Fireball Jutsu", Text(1, JN + "/Label"));
		Assert.True(Shown(1, JN));
		// With a 2 s cooldown the fill is near .5 after 1 s; after 2.1 s the name and queue are
		// cleared.
		Game.Wait(1);
		Is(.5f, Game.Find(1, G + "Hand Seals/Ninja Tag/Trans").GetComponent<UISprite>().fillAmount, .05f);
		Game.Wait(1.1f);
		Assert.False(Shown(1, JN));
		Assert.Equal("", Queue(1));
		// Five unmatched seals stay queued; the sixth, S, empties the queue.
		Seals(1, "QWERA");
		Assert.Equal("Rat Ox Tiger Rabbit Dragon", Queue(1));
		Seals(1, "S");
		Assert.Equal("", Queue(1));
		Game.Wait(10);
		// Row 1 or 2 holds the host depending on the sort; 4 + 5 + 1 = 10 seals were entered and
		// one jutsu completed.
		string row = G + "Statistics/Rows/" + (Text(1, G + "Statistics/Rows/1/Name") == "Naruto" ? 1 : 2);
		Assert.Equal("10 1", Text(1, row + "/NoOfSeals") + " " + Text(1, row + "/NoOfJutsus"));
	}

	[Fact]
	public void Jutsus_OwnTypeOnly()
	{
		Match();
		// Player 2 is Water, so the Fire seals queue but no name or Fireball follows; QQ makes six
		// seals and the queue empties.
		Seals(2, "SARE");
		Cast(2, 20, 0);
		Assert.Equal("Snake Dragon Rabbit Tiger", Queue(2));
		Assert.False(Shown(2, JN));
		Assert.Equal(0, Count(2, "Fireball(Clone)"));
		Seals(2, "QQ");
		Assert.Equal("", Queue(2));
		Seals(2, "RDVX");
		Assert.Equal("Water Ball Jutsu", Text(2, JN + "/Label"));
		Seals(1, "RDVX");
		Assert.False(Shown(1, JN));
	}

	[Fact]
	public void J15_Cast()
	{
		Match();
		Seals(1, "SARE");
		Cast(1, -20, 0);
		// The Fireball appears 0.5 from the caster at (-20, -10) toward the aim at (-20, 0) and
		// costs 20 of 100 chakra.
		Near(-20, -9.5f, Game.Find(1, "Fireball(Clone)").transform.position, .01f);
		Assert.Equal(1, Count(2, "Fireball(Clone)"));
		Assert.Equal("80", Text(1, HL));
		Seals(1, "DZE");
		Game.Press(1, "Mouse1");
		Game.Wait(1);
		Is(.766f, Slider(1, "Health/Bar"));
		Assert.True(Ninja(2, "Fire").transform.Find("mouth/Flamethrower(Clone)") != null);
		Game.Release(1, "Mouse1");
		Game.Wait(3);
		for(int n = 1; n <= 2; n++)
			Assert.True(Ninja(n, "Fire").transform.Find("mouth/Flamethrower(Clone)") == null);
	}

	[Fact]
	public void Chakra_FloorCapAndFullPack()
	{
		Match("Fire $1", "Water $5", "Team B", "Max Chakra", "50");
		Vector3 home = At(1, "Fire");
		var packs = Game.FindAll(1, "HealthPack_25_(Clone)");
		// Packs with another pack within 5 units sort last, so taking the chosen one cannot take a
		// neighbour too; among the rest the nearest to the spawn wins.
		GameObject pack = packs.OrderBy(p => packs.Any(q => q != p && Vector3.Distance(p.transform.position, q.transform.position) < 5) ? 1 : 0)
			.ThenBy(p => Vector3.Distance(p.transform.position, home)).First();
		Vector3 at = pack.transform.position, off = at + (home - at).normalized * 2.5f;
		Go(1, at.x, at.z);
		// Walking time at 5 units per second plus half a second; at full chakra the pack must
		// survive.
		Game.Wait(Vector3.Distance(at, home) / 5 + .5f);
		Assert.True(pack != null);
		// WCAE spends 10, leaving 40; stepping 2.5 units off and back takes the pack, and 40 +
		// 12.5 stops at the cap of 50.
		Seals(1, "WCAE");
		Cast(1, at.x, at.z + 5);
		Assert.Equal("40", Text(1, HL));
		Go(1, off.x, off.z);
		Game.Wait(1);
		Go(1, at.x, at.z);
		Game.Wait(1);
		Assert.Equal("50", Text(1, HL));
		Assert.True(pack == null);
		Assert.DoesNotContain(Game.FindAll(2, "HealthPack_25_(Clone)"), p => p.transform.position == at);
		Seals(1, "SARE");
		for(int i = 0; i < 3; i++)
			Cast(1, at.x - 10, at.z);
		// Two Fireballs take 50 to 10; the third is refused for want of chakra, so both players
		// see only two.
		Assert.Equal("10 2 2", Text(1, HL) + " " + Count(1, "Fireball(Clone)") + " " + Count(2, "Fireball(Clone)"));
	}

	[Fact]
	public void Damage_TeamMatesUnhurt()
	{
		// Team A makes the players team mates: neither the Fireball nor the flamethrower may lower
		// player 2's 100 or the host's bar of it.
		Match("Fire $1", "Water $5", "Team A");
		Seals(1, "SARE");
		Cast(1, -20, -6);
		Seals(1, "DZE");
		Game.Press(1, "Mouse1");
		Game.Wait(1);
		Assert.Equal("100", Text(2, HL));
		Assert.Equal(1f, Slider(1, "Health Bars/1"));
		Assert.Equal("77", Text(1, HL));
	}

	[Fact]
	public void J16_DamageAndDeath()
	{
		Match("Fire $1", "Water $5", "Team B", "Max Chakra", "50", "Cooldown", "10");
		// The ninjas end 4 units apart, so the Fireball at (0, -10) hits: 50 - 20 = 30, a bar of
		// .6.
		Go(1, -4, -10);
		Go(2, 0, -10);
		Game.Wait(4.5f);
		Seals(1, "SARE");
		Cast(1, 0, -10);
		Assert.Equal("30", Text(2, HL));
		Is(.6f, Slider(2, "Health/Bar"), .01f);
		Is(.6f, Slider(1, "Health Bars/1"), .01f);
		Seals(2, "RDVX");
		// Player 2's own Water Ball spends 20 more, leaving .2 of 50.
		Cast(2, 0, 10);
		Is(.2f, Slider(2, "Health/Bar"), .01f);
		Seals(1, "DZE");
		Game.Press(1, "Mouse1");
		Game.Wait(2);
		Is(.14f, Slider(2, "Health/Bar"), .02f);
		Game.Wait(7);
		Assert.Equal("0", Text(2, HL));
		for(int n = 1; n <= 2; n++)
		{
			Assert.True(Anim(n, "Water").GetBool("die"));
			Assert.False(Ninja(n, "Water").collider.enabled);
			// Both players see the death: row labels reading 1 and 1, and blue tickets down from
			// 20 to 19.
			Assert.Equal("1 1 19", Text(n, G + "Player List/PlayerRow1/Label4") + " " + Text(n, G + "Player List/PlayerRow7/Label5") + " " + Text(n, G + "Timer/Blue"));
		}
		Game.Release(1, "Mouse1");
		Game.Wait(4);
		// Four seconds after release the ninja is back at (20, -10) with full chakra and its
		// collider on.
		Assert.Equal("50", Text(2, HL));
		for(int n = 1; n <= 2; n++)
		{
			Assert.False(Anim(n, "Water").GetBool("die"));
			Assert.True(Ninja(n, "Water").collider.enabled);
			Near(20, -10, At(n, "Water"), .01f);
		}
	}
}
