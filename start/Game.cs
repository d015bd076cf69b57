// Starts the copies of the game (one a player) and drives them as the player's mouse and keyboard would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Registers the two levels once, in index order (0 "Menu", 1 "Map1"), so LoadLevel indexes
	/// match; a second call does nothing. When INFINITY_NINJA_PREFS is set, it replaces the prefs
	/// file path.
	/// </summary>
	public static void Setup()
	{
		if(Engine.levelNames.Count > 0)
			return;
		Engine.levelNames.Add("Menu");
		Engine.levelBuilders.Add(MenuLevel.Build);
		Engine.levelNames.Add("Map1");
		Engine.levelBuilders.Add(Map1Level.Build);
		string prefs = Environment.GetEnvironmentVariable("INFINITY_NINJA_PREFS");
		if(!string.IsNullOrEmpty(prefs))
			Engine.prefsPath = prefs;
	}

	/// <summary>
	/// Each player is an engine named by its number. Asking for an unknown number creates an
	/// engine, loads the menu into it and runs one frame of every engine, so the new one's Start
	/// methods have run before it is used. Numbers need not be consecutive.
	/// </summary>
	public static Engine Player(int n)
	{
		Engine engine = Engine.all.Find(e => e.name == n.ToString());
		if(engine == null)
		{
			engine = new Engine(n.ToString());
			engine.LoadLevel(0);
			Engine.Wait(Engine.deltaTime);
		}
		return engine;
	}

	public static GameObject Find(int n, string path) { return Player(n).Find(path); }
	public static List<GameObject> FindAll(int n, string path) { return Player(n).FindAll(path); }

	/// <summary>
	/// Runs act inside the player's engine so Unity statics refer to that copy. Returns false when
	/// no object has that path or when act reports it was not done.
	/// </summary>
	static bool As(int n, string path, Func<GameObject, bool> act)
	{
		Engine engine = Player(n);
		GameObject go = engine.Find(path);
		bool done = false;
		if(go != null)
			engine.Do(() => done = act(go));
		return done;
	}

	public static bool Click(int n, string path) { return As(n, path, UICamera.Click); }
	public static bool Type(int n, string path, string text) { return As(n, path, go => UICamera.Type(go, text)); }
	public static bool Select(int n, string path, string item) { return As(n, path, go => UICamera.Select(go, item)); }

	/// <summary>
	/// A leading digit gets the Alpha prefix, so "1" becomes Alpha1, while "q" or "escape" parse
	/// directly, ignoring case. An empty key throws.
	/// </summary>
	static KeyCode Key(string key) { return Enum.Parse<KeyCode>(char.IsDigit(key[0]) ? "Alpha" + key : key, true); }
	public static void Press(int n, string key) { Player(n).SetKey(Key(key), true); }
	public static void Release(int n, string key) { Player(n).SetKey(Key(key), false); }
	/// <summary>
	/// A tap presses the key in the next frame and releases it in the frame after.
	/// </summary>
	public static void Key(int n, string key) { Player(n).Tap(Key(key)); }
	public static void Mouse(int n, float x, float y) { Player(n).mousePosition = new Vector3(x, y, 0f); }
	/// <summary>
	/// Counts for the next frame only, because each frame reads scroll and then resets it to 0.
	/// </summary>
	public static void Scroll(int n, float amount) { Player(n).scroll = amount; }
	public static void Wait(float seconds) { Engine.Wait(seconds); }
	public static void Reset() { Engine.Reset(); }

	/// <summary>
	/// Prints the tree under every object matching path, one line per object, indented two spaces
	/// per level. Each line has the name, inactive flag, tag, component summaries and world
	/// position.
	/// </summary>
	public static string Show(int n, string path)
	{
		List<GameObject> found = FindAll(n, path);
		if(found.Count == 0)
			return "no object " + path;
		StringBuilder text = new StringBuilder();
		foreach(GameObject go in found)
			Show(go.transform, 0, text);
		return text.ToString().TrimEnd();
	}

	static void Show(Transform t, int depth, StringBuilder text)
	{
		GameObject go = t.gameObject;
		text.Append(new string(' ', depth * 2)).Append(go.name);
		if(!go.activeSelf)
			text.Append(" (inactive)");
		if(!string.IsNullOrEmpty(go.tag) && go.tag != "Untagged")
			text.Append(" tag=" + go.tag);
		foreach(Component c in go.GetComponents<Component>())
			text.Append(Describe(c));
		Vector3 p = t.position;
		// The position is printed only when it is not the origin, rounded to one decimal.
		if(p.x != 0f || p.y != 0f || p.z != 0f)
			text.Append(" at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")");
		text.Append('\n');
		foreach(Transform child in t)
			Show(child, depth + 1, text);
	}

	static string Describe(Component c)
	{
		switch(c)
		{
			case UILabel l: return " \"" + l.text + "\"" + Tint(l);
			// Fill is shown only when below 1, rounded to two decimals.
			case UISprite s: return " sprite=" + s.spriteName + (s.fillAmount < 1f ? " fill=" + F(s.fillAmount, 2) : "") + Tint(s);
			case UITexture x: return " texture=" + (x.mainTexture == null ? "none" : x.mainTexture.name);
			case UIInput i: return " input=\"" + i.value + "\"" + (i.enabled ? "" : " disabled");
			case UIToggle t: return " toggle=" + t.value;
			case UIPopupList p: return " popup=\"" + p.value + "\"";
			case UISlider s: return " slider=" + F(s.value, 2);
			case UIButton b: return b.isEnabled ? "" : " isEnabled=false";
			case TweenPosition tw: return " tween=" + tw.direction;
			case SkinnedMeshRenderer r: return " material=" + (r.material == null ? "none" : r.material.name);
			case Camera cam: return " fieldOfView=" + F(cam.fieldOfView);
			case Animator a: return " state=" + a.state + string.Concat(a.parameters.Select(kv => " " + kv.Key + "=" + (kv.Value is float f ? F(f) : kv.Value)))
				+ string.Concat(a.layerWeights.Select(kv => " layer" + kv.Key + "=" + F(kv.Value)));
		}
		return "";
	}

	/// <summary>
	/// Only a non-white colour is printed; alpha is not checked.
	/// </summary>
	static string Tint(UIWidget w) { return w.color.r == 1f && w.color.g == 1f && w.color.b == 1f ? "" : " color=" + w.color; }

	/// <summary>
	/// Uses the invariant culture, so decimals always print with a dot: -20.0 gives "-20" and
	/// 3.14159 gives "3.1".
	/// </summary>
	static string F(float v, int digits = 1) { return Math.Round(v, digits).ToString(CultureInfo.InvariantCulture); }
}
