// Stand-in for the Unity engine: input, time, camera, plain physics, application, PlayerPrefs, log, animator and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Input, time, camera, collider, physics, application, PlayerPrefs, logging, animator and
	/// asset types answer from the current copy's engine state rather than from devices. Keys come
	/// from held, down and up sets, and mouse buttons map onto key codes from Mouse0 on. Raycasts
	/// test the enabled colliders of active objects with sphere and slab math.
	/// </summary>
	public enum KeyCode
	{
		None, Q, W, E, R, A, S, D, F, Z, X, C, V, Alpha1, Alpha2, Escape, LeftShift, Mouse0, Mouse1
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.current.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.current.down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.current.up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return Engine.current.mousePosition; } }
		/// <summary>
		/// Only the scroll wheel axis is read here, and any other name gives 0. Unity instead
		/// returns a defined axis's value or throws for an undefined one.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? Engine.current.scrollThisFrame : 0f; }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get { return Engine.current.ActiveObjects().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		// The stand-in camera looks straight down: a screen point (x, y) is the ground point (x, 0, y).
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down); }
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;

		internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }
		internal virtual float radius_ { get { return -1; } }
		internal virtual Vector3 size_ { get { return Vector3.zero; } }

		// Half extents of the world-space box around the rotated box.
		internal Vector3 HalfExtents()
		{
			Quaternion r = transform.rotation;
			Vector3 h = size_ / 2, a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), c = r * new Vector3(0, 0, h.z);
			return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
		}

		Vector3 Closest(Vector3 p)
		{
			Vector3 c = worldCenter, h = HalfExtents();
			return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
		}

		/// <summary>
		/// Boxes are tested by their axis-aligned bounds, so rotated boxes overlap more often than
		/// Unity's oriented tests report.
		/// </summary>
		internal bool Overlaps(Collider o)
		{
			if(radius_ >= 0 && o.radius_ >= 0)
				return Vector3.Distance(worldCenter, o.worldCenter) <= radius_ + o.radius_;
			if(radius_ >= 0 || o.radius_ >= 0)
			{
				Collider sphere = radius_ >= 0 ? this : o, box = sphere == this ? o : this;
				return Vector3.Distance(box.Closest(sphere.worldCenter), sphere.worldCenter) <= sphere.radius_;
			}
			Vector3 d = worldCenter - o.worldCenter, h = HalfExtents() + o.HalfExtents();
			return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z;
		}

		// Distance along the ray to this collider, or -1.
		internal float Hit(Ray ray)
		{
			Vector3 c = worldCenter;
			if(radius_ >= 0)
			{
				Vector3 m = ray.origin - c;
				float b = Vector3.Dot(m, ray.direction), q = Vector3.Dot(m, m) - radius_ * radius_, disc = b * b - q;
				// A ray starting inside a sphere or box hits it at distance 0 here, while Unity's
				// raycasts miss a collider they start in.
				return disc < 0 ? -1 : Math.Max(0, -b - (float)Math.Sqrt(disc));
			}
			Vector3 h = HalfExtents();
			float near = 0, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
			for(int i = 0; i < 3; i++)
			{
				if(Math.Abs(d[i]) < 1e-6f)
				{
					if(o[i] < lo[i] || o[i] > hi[i])
						return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 size_ { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float radius_ { get { return radius; } }
	}

	// A capsule is taken as its box.
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 size_ { get { return new Vector3(radius * 2, height, radius * 2); } }
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		internal Collision(Collider other) { collider = other; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach(Collider c in Engine.current.ActiveObjects().SelectMany(go => go.GetComponents<Collider>()))
			{
				float d = c.enabled ? c.Hit(ray) : -1;
				if(d >= 0 && d <= distance && d < hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c, distance = d };
			}
			return hitInfo.collider != null;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.current.loadedLevel; } }
		public static void LoadLevel(int index) { Engine.current.levelToLoad = index; }
		public static void LoadLevel(string name) { LoadLevel(Engine.levelNames.IndexOf(name)); }
		public static void Quit() { Engine.current.quit = true; }
	}

	// Kept in a file (Engine.prefsPath), shared by every copy, as on one machine.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				if(values == null || loadedFrom != Engine.prefsPath)
				{
					loadedFrom = Engine.prefsPath;
					values = File.Exists(loadedFrom)
						? File.ReadAllLines(loadedFrom).Select(l => l.Split(new[] { '\t' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value) { Values[key] = value; }
		/// <summary>
		/// Values reach the file only here, whereas Unity also writes them when the application
		/// quits.
		/// </summary>
		public static void Save() { File.WriteAllLines(Engine.prefsPath, Values.Select(p => p.Key + "\t" + p.Value)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(Convert.ToString(message)); }
	}

	public class Animator : Behaviour
	{
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public string state = "";
		public float speed = 1f;

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { float w; return layerWeights.TryGetValue(layerIndex, out w) ? w : 0f; }
		/// <summary>
		/// Only the name is kept: the layer is ignored and no transition runs.
		/// </summary>
		public void Play(string stateName, int layer) { state = stateName; }
	}

	public class Material : Object {}

	public class Texture2D : Object
	{
		/// <summary>
		/// Width and height are dropped.
		/// </summary>
		public Texture2D(int width, int height) {}
	}

	public class SkinnedMeshRenderer : Component
	{
		public Material material;
	}
}
