// Level 1 "Map1" built in code: the objects, prefabs and inspector values its scripts look up (blank art).
using UnityEngine;
using System.Collections.Generic;
using B = Build;

static class Map1Level
{
	public static void Build()
	{
		// charInfoScript, healingParticleScript, particleAttributes and healthOnCharScript look up
		// "GUI Manager", "Character Info" and "Spawn Manager" by these exact names.
		GameObject gui = B.Obj("GUI Manager");
		// The seal panel and its Ninja Tag start inactive, and Trans starts with fillAmount 0.
		GameObject seals = B.Obj("Hand Seals", gui, false);
		UISprite ninjaTag = B.Sprite("Ninja Tag", seals, "", false);
		UISprite trans = B.Sprite("Trans", ninjaTag.gameObject);
		trans.fillAmount = 0f;
		GameObject queue = B.Obj("Seals Queue", seals);
		// Six seal slots named "1" to "6", all inactive.
		for(int i = 1; i <= 6; i++)
			B.Sprite(i.ToString(), queue, "", false);
		GameObject namePanel = B.Obj("Jutsu Name", seals, false);

		// Needs a NetworkView because charInfoScript and both particle scripts send their RPCs
		// through this object's view.
		GameObject charInfo = B.Obj("Character Info");
		charInfo.AddComponent<NetworkView>();
		charInfo.AddComponent<charInfoScript>();
		jutsuScript js = charInfo.AddComponent<jutsuScript>();
		js.sealsQueue = queue;
		js.jutsuNamePanel = namePanel;
		js.jutsuLabel = B.Label("Label", namePanel);
		js.tagTrans = trans;
		js.flameThrowerPrefab = Jutsu("Flamethrower", 0);
		js.fireballPrefab = Jutsu("Fireball", 2);
		js.firewallPrefab = Jutsu("Fire Wall", 3);
		js.lightningBladePrefab = Jutsu("Lightning Blade", 1);
		js.lightningBoltPrefab = Jutsu("Lightning Bolt", 2);
		js.lightningWallPrefab = Jutsu("Lightning Wall", 3);
		js.windStreamPrefab = Jutsu("Wind Stream", 0);
		js.windballPrefab = Jutsu("Windball", 2);
		js.windwallPrefab = Jutsu("Wind Wall", 3);
		js.mudshotPrefab = Jutsu("Mudshot", 0);
		js.mudballPrefab = Jutsu("Mudball", 2);
		js.earthWallPrefab = Jutsu("Earth Wall", 3);
		js.waterStreamPrefab = Jutsu("Water Stream", 0);
		js.waterBallPrefab = Jutsu("Water Ball", 2);
		js.waterWallPrefab = Jutsu("Water Wall", 3);
		// The three healing prefabs use shape 4, so they get healingParticleScript instead of
		// particleAttributes.
		js.healingPrafab = Jutsu("Healing", 4);
		js.selfHealingPrefab = Jutsu("Self Healing", 4);
		js.lifeLeechPrafab = Jutsu("Life Leech", 4);

		InGameGUIManagerScript gm = gui.AddComponent<InGameGUIManagerScript>();
		gm.playerListPanel = B.Obj("Player List", gui);
		gm.playerListPanel.AddComponent<UITable>();
		gm.playerListBg = B.Sprite("Player List Bg", gui).gameObject;
		// Engine.Prefab registers the object with the engine running this builder, and Load clears
		// those prefabs before every build, so these prefabs belong to this level only.
		gm.rightTopRowPrefab = Engine.Prefab("Player Row");
		B.Label("Name", gm.rightTopRowPrefab);
		B.Label("Label4", gm.rightTopRowPrefab, "0");
		B.Label("Label5", gm.rightTopRowPrefab, "0");
		gm.mainHealthBarPanel = B.Obj("Health", gui, false);
		gm.mainHealthLabel = B.Label("Label", gm.mainHealthBarPanel);
		gm.mainHealthBar = B.Obj("Bar", gm.mainHealthBarPanel).AddComponent<UISlider>();
		gm.mainHealthBar.value = 1f;
		gm.otherHealthBars = B.Obj("Health Bars", gui);
		gm.handSealsPanel = seals;
		gm.ninjaTag = ninjaTag;
		gm.trans = trans;
		gm.timerParent = B.Obj("Timer", gui, false);
		gm.timeLabel = B.Label("Time", gm.timerParent);
		gm.redLabel = B.Label("Red", gm.timerParent);
		gm.blueLabel = B.Label("Blue", gm.timerParent);
		// The helper panel starts at its from position (-300, 0, 0) and slides to local zero when
		// its tween plays forward.
		gm.helperParent = Tween("Helper", gui, new Vector3(-300f, 0f, 0f));
		gm.helperParent.AddComponent<UITable>();
		gm.helperParent.AddComponent<UISprite>();
		gm.helperPrefab = Engine.Prefab("Helper Row");
		B.Label("Jutsu Name", gm.helperPrefab);
		B.Label("Chakra Values", gm.helperPrefab);
		GameObject helperSeals = B.Obj("Helper Seals", gm.helperPrefab);
		for(int i = 1; i <= 6; i++)
			B.Sprite(i.ToString(), helperSeals, "", false);
		gm.statisticsPanel = B.Obj("Statistics", gui, false);
		gm.victoryHeader = B.Obj("Header", gm.statisticsPanel).AddComponent<UITexture>();
		// Each texture is a blank 1×1 whose name is what Game.Show prints for the header.
		gm.victorious = new Texture2D[] { new Texture2D(1, 1) { name = "Red Victory" },
			new Texture2D(1, 1) { name = "Blue Victory" }, new Texture2D(1, 1) { name = "Draw" } };
		gm.rowsHeader = B.Obj("Rows", gm.statisticsPanel);
		gm.rowsHeader.AddComponent<UITable>();
		gm.statisticsPrefab = Engine.Prefab("Statistics Row");
		B.Sprite("Type", gm.statisticsPrefab);
		foreach(string n in new string[] { "Name", "Kills", "Deaths", "NoOfJutsus", "NoOfSeals", "Chakra Used", "Damage Taken" })
			B.Label(n, gm.statisticsPrefab);
		B.Sprite("border", gm.statisticsPrefab);
		gm.feedbackParent = B.Obj("Feedback", gui, false);
		Button("Close", gm.feedbackParent, gm.CloseFeedbackMenu);
		gm.controlsParent = Tween("Controls", gui, new Vector3(300f, 0f, 0f));
		B.Label("Label", gm.controlsParent, "Left click: move, Shift: run, Right hold: turn, Right click: cast, " +
			"Q W E R A S D F Z X C V: seals, Wheel: zoom, 1: jutsu helper, 2: controls, Esc: exit");
		gm.exitParent = B.Obj("Exit", gui, false);
		Button("Yes", gm.exitParent, gm.ExitYesButtonClicked);
		Button("No", gm.exitParent, gm.ExitNoButtonClicked);

		GameObject sm = B.Obj("Spawn Manager");
		sm.AddComponent<NetworkView>();
		spawnManagerScript sms = sm.AddComponent<spawnManagerScript>();
		sms.beginButton = Button("Begin", sm, sms.BeginButtonClicked);
		// Twelve spawn points. Indices 0–5, team 1 in charInfoScript's formula, stand at x = -20
		// facing +x (yaw 90). Indices 6–11 stand at x = 20 facing -x. z is (i % 6) * 4 - 10, so
		// point 9 is at (20, 0, 2).
		sms.spawnPoints = new Transform[12];
		for(int i = 0; i < 12; i++) {
			Transform t = B.Obj("Spawn " + i, sm).transform;
			t.position = new Vector3(i < 6 ? -20f : 20f, 0f, (i % 6) * 4f - 10f);
			t.rotation = Quaternion.Euler(0f, i < 6 ? 90f : 270f, 0f);
			sms.spawnPoints[i] = t;
		}
		sms.maxX = 20f;
		sms.maxZ = 20f;
		sms.resurrectionPrefab = Engine.Prefab("Resurrection");
		sms.healthPackagePrefab = Engine.Prefab("HealthPack_25_");
		sms.healthPackagePrefab.AddComponent<NetworkView>();
		Sphere(sms.healthPackagePrefab, new Vector3(0f, 0.5f, 0f), 1f, true);
		sms.charPrefab = Ninja();

		GameObject cam = B.Obj("Main Camera");
		// A top-down view: 30 units above the origin, pitched 90° to look straight down.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 30f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		cam.AddComponent<Camera>().fieldOfView = 60f;

		// A solid box whose top face is at y = -4.5.
		Box(B.Obj("Ground"), new Vector3(0f, -5f, 0f), new Vector3(200f, 1f, 200f), false);

		// The shuriken is a small solid sphere, and the thrower stands 2 units above the origin.
		GameObject shuriken = Engine.Prefab("Shuriken");
		shuriken.AddComponent<MoveToTarget>();
		Sphere(shuriken, Vector3.zero, 0.2f, false);
		GameObject thrower = B.Obj("Shuriken Thrower");
		thrower.transform.position = new Vector3(0f, 2f, 0f);
		thrower.AddComponent<shurikenScript>().shurikenPrefab = shuriken;
	}

	/// <summary>
	/// Builds the character prefab: a network view, movement, animation, jutsu spawning, a health
	/// bar prefab and a solid capsule. The child "Model" holds the SkinnedMeshRenderer whose
	/// material the damage and healing scripts compare to tell teams apart, plus the Red and Blue
	/// materials given to materialChanger.
	/// </summary>
	static GameObject Ninja()
	{
		GameObject p = Engine.Prefab("Ninja");
		p.AddComponent<NetworkView>();
		p.AddComponent<moveOnMouseClick>().moveSpeed = 5f;
		p.AddComponent<networkMovement>();
		p.AddComponent<networkAnimator>();
		p.AddComponent<jutsuSpawner>();
		GameObject bar = Engine.Prefab("Health Bar");
		bar.AddComponent<UISlider>().value = 1f;
		p.AddComponent<healthOnCharScript>().healthBarPrefab = bar;
		// A radius of 0.5, with height 2 centred at y = 1, so the capsule spans y 0 to 2.
		Capsule(p, 0.5f, false);
		B.Obj("mouth", p).transform.localPosition = new Vector3(0f, 1.5f, 0.5f);
		GameObject model = B.Obj("Model", p);
		model.AddComponent<Animator>();
		model.AddComponent<SkinnedMeshRenderer>();
		materialChanger mc = model.AddComponent<materialChanger>();
		mc.redTeamMaterial = new Material() { name = "Red" };
		mc.blueTeamMaterial = new Material() { name = "Blue" };
		return p;
	}

	/// <summary>
	/// shape 4 gives a radius-4 capsule trigger with healingParticleScript. Every other shape gets
	/// a trigger plus particleAttributes.
	/// </summary>
	static GameObject Jutsu(string name, int shape)
	{
		GameObject p = Engine.Prefab(name);
		p.AddComponent<NetworkView>();
		if(shape == 4) {
			Capsule(p, 4f, true);
			p.AddComponent<healingParticleScript>();
			return p;
		}
		// 0 is a 2×2×6 box reaching from 0.5 to 6.5 ahead. 1 is a 3-unit cube on the origin. 2 is
		// a radius-2 sphere centred 4 ahead. Any other value is a radius-3 sphere raised 1.
		if(shape == 0)
			Box(p, new Vector3(0f, 0f, 3.5f), new Vector3(2f, 2f, 6f), true);
		else if(shape == 1)
			Box(p, Vector3.zero, new Vector3(3f, 3f, 3f), true);
		else if(shape == 2)
			Sphere(p, new Vector3(0f, 0f, 4f), 2f, true);
		else
			Sphere(p, new Vector3(0f, 1f, 0f), 3f, true);
		p.AddComponent<particleAttributes>();
		return p;
	}

	/// <summary>
	/// Replaces the button's onClick list with one callback.
	/// </summary>
	static GameObject Button(string name, GameObject parent, EventDelegate.Callback call)
	{
		GameObject go = B.Obj(name, parent);
		go.AddComponent<UIButton>().onClick = new List<EventDelegate> { new EventDelegate(call) };
		return go;
	}

	/// <summary>
	/// The object starts at from, and its tween runs from there to local zero.
	/// </summary>
	static GameObject Tween(string name, GameObject parent, Vector3 from)
	{
		GameObject go = B.Obj(name, parent);
		go.transform.localPosition = from;
		TweenPosition tp = go.AddComponent<TweenPosition>();
		tp.from = from;
		tp.to = Vector3.zero;
		return go;
	}

	static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.center = center;
		c.size = size;
		c.isTrigger = trigger;
	}

	static void Sphere(GameObject go, Vector3 center, float radius, bool trigger)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.center = center;
		c.radius = radius;
		c.isTrigger = trigger;
	}

	static void Capsule(GameObject go, float radius, bool trigger)
	{
		CapsuleCollider c = go.AddComponent<CapsuleCollider>();
		c.center = new Vector3(0f, 1f, 0f);
		c.radius = radius;
		c.height = 2f;
		c.isTrigger = trigger;
	}
}
