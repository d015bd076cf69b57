// Stand-in for the Unity engine: Engine (not a Unity type) is one running copy of the game, one per player,
// several in one process. Unity's statics act on the copy whose code is running (Engine.current).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Engine
	{
		public static Engine current;
		public static readonly List<Engine> all = new List<Engine>();
		public static readonly List<string> levelNames = new List<string>();
		public static readonly List<Action> levelBuilders = new List<Action>();
		public static string prefsPath = "PlayerPrefs.prefs";
		public const float deltaTime = 0.02f;
		internal static double time;

		public readonly string name;
		public bool quit;
		public Vector3 mousePosition;
		public float scroll;

		internal readonly List<GameObject> roots = new List<GameObject>();
		internal readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Coroutine> invokes = new List<Coroutine>();
		internal readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal int loadedLevel = -1, levelToLoad = -1, frame;
		bool building;

		internal readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		readonly List<KeyValuePair<KeyCode, bool>> keyEvents = new List<KeyValuePair<KeyCode, bool>>();
		readonly List<KeyCode> taps = new List<KeyCode>();
		internal float scrollThisFrame;

		HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		public Engine(string name)
		{
			this.name = name;
			all.Add(this);
		}

		public static void Reset()
		{
			all.Clear();
			servers.Clear();
			time = 0;
			current = null;
			PlayerPrefs.values = null;
		}

		public void Do(Action a)
		{
			Engine previous = current;
			current = this;
			try { a(); }
			finally { current = previous; }
		}

		public void LoadLevel(int index) { Do(() => Load(index)); }

		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name, true);
			current.prefabs[name] = go;
			return go;
		}

		public GameObject Find(string path) { return FindAll(path).FirstOrDefault(); }

		// Every object at that path: several roots may have the same name (the ninjas).
		public List<GameObject> FindAll(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			return roots.Where(r => r.name == parts[0]).Select(r => parts.Length == 1 ? r.transform : r.transform.Find(parts[1]))
				.Where(t => t != null).Select(t => t.gameObject).ToList();
		}

		public void SetKey(KeyCode key, bool held) { keyEvents.Add(new KeyValuePair<KeyCode, bool>(key, held)); }
		public void Tap(KeyCode key) { SetKey(key, true); taps.Add(key); }

		public static void Wait(float seconds)
		{
			// Every frame advances exactly deltaTime (0.02 s) of game time, unlike Unity, where
			// frame length varies.
			for(int i = 0; i < Math.Round(seconds / deltaTime); i++)
			{
				foreach(Engine e in all.ToArray())
					if(!e.quit)
						e.Do(e.Frame);
				time += deltaTime;
			}
		}

		internal static void Log(string text) { Console.WriteLine("[" + (current == null ? "" : current.name) + "] " + text); }

		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

		internal static MethodInfo Method(Type type, string methodName)
		{
			Tuple<Type, string> key = Tuple.Create(type, methodName);
			MethodInfo m;
			if(!methods.TryGetValue(key, out m))
			{
				for(Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == methodName);
				methods[key] = m;
			}
			return m;
		}

		// A message by name, as Unity sends it: private methods too, a parameterless method even when a value is sent.
		internal static object Call(MonoBehaviour target, string methodName, object value)
		{
			MethodInfo m = Method(target.GetType(), methodName);
			return m == null || m.GetParameters().Length > 1 ? null : Invoke(target, m, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch(TargetInvocationException e) { LogException(e.InnerException); }
			catch(Exception e) { LogException(e); }
			return null;
		}

		internal static void LogException(Exception e)
		{
			string where = (e.StackTrace ?? "").Split('\n')[0].Trim();
			Log(e.GetType().Name + ": " + e.Message + " " + where);
		}

		internal void Wake(GameObject go)
		{
			if(building || !go.inScene || !go.activeInHierarchy)
				return;
			foreach(Component c in go.components.ToArray())
			{
				if(!c.awoken)
				{
					c.awoken = true;
					c.OnAwake();
				}
			}
			foreach(Transform child in go.transform.children.ToArray())
				if(child.gameObject.activeSelf)
					Wake(child.gameObject);
		}

		void Collect(GameObject go, List<GameObject> list)
		{
			if(!go.activeSelf || go.doomed)
				return;
			list.Add(go);
			foreach(Transform child in go.transform.children)
				Collect(child.gameObject, list);
		}

		internal List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach(GameObject root in roots.ToArray())
				Collect(root, list);
			return list;
		}

		IEnumerable<MonoBehaviour> Behaviours()
		{
			return ActiveObjects().SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(b => b.enabled && !b.doomed && !b.destroyed).ToList();
		}

		internal void Broadcast(string methodName, object value)
		{
			foreach(GameObject go in ActiveObjects())
				go.SendMessage(methodName, value);
		}

		void Frame()
		{
			frame++;
			ReadInput();
			DeliverMessages();
			foreach(MonoBehaviour b in Behaviours())
			{
				if(!b.started)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
			Physics();
			foreach(MonoBehaviour b in Behaviours())
				if(b.started)
					Call(b, "Update", null);
			RunCoroutines();
			foreach(MonoBehaviour b in Behaviours())
				if(b.started)
					Call(b, "LateUpdate", null);
			SynchronizeState();
			DestroyDue();
			if(levelToLoad >= 0)
				Load(levelToLoad);
		}

		void ReadInput()
		{
			down.Clear();
			up.Clear();
			scrollThisFrame = scroll;
			scroll = 0;
			// A tap ends this frame's input: its release and the events after it come next frame.
			int i = 0;
			for(; i < keyEvents.Count; i++)
			{
				KeyValuePair<KeyCode, bool> e = keyEvents[i];
				if(e.Value && held.Add(e.Key))
					down.Add(e.Key);
				if(!e.Value && held.Remove(e.Key))
					up.Add(e.Key);
				if(e.Value && taps.Remove(e.Key))
				{
					keyEvents[i] = new KeyValuePair<KeyCode, bool>(e.Key, false);
					break;
				}
			}
			keyEvents.RemoveRange(0, i);
		}

		internal Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if(routine != null)
				Step(c);
			return c;
		}

		void Step(Coroutine c)
		{
			coroutines.Remove(c);
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch(Exception e) { LogException(e); }
			if(!more)
				return;
			// Any yielded value other than WaitForSeconds, including a Coroutine, resumes on the
			// next frame. Unity instead waits for a yielded coroutine to finish.
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = time + (wait == null ? 0 : wait.seconds);
			c.frame = frame;
			coroutines.Add(c);
		}

		void RunCoroutines()
		{
			foreach(Coroutine c in coroutines.ToArray())
			{
				if(!coroutines.Contains(c))
					continue;
				if(c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
					coroutines.Remove(c);
				else if(c.frame < frame && time >= c.resumeAt - 1e-6)
					Step(c);
			}
			foreach(Coroutine c in invokes.ToArray())
			{
				if(c.owner.destroyed)
					invokes.Remove(c);
				else if(time >= c.resumeAt - 1e-6 && invokes.Remove(c))
					Call(c.owner, c.methodName, null);
			}
		}

		void DestroyDue()
		{
			foreach(KeyValuePair<Object, double> d in destroys.ToArray())
			{
				if(d.Value > time + 1e-6)
					continue;
				destroys.Remove(d);
				if(d.Key is GameObject)
					DestroyObject((GameObject)d.Key);
				else
					DestroyComponent((Component)d.Key);
			}
		}

		void DestroyComponent(Component c)
		{
			if(c is NetworkView)
				((NetworkView)c).viewID = NetworkViewID.unassigned;
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal void DestroyObject(GameObject go)
		{
			if(go.destroyed)
				return;
			if(go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			roots.Remove(go);
			foreach(Transform child in go.transform.children.ToArray())
				DestroyObject(child.gameObject);
			foreach(Component c in go.components.ToArray())
				DestroyComponent(c);
			go.destroyed = true;
		}

		internal void Load(int index)
		{
			levelToLoad = -1;
			foreach(GameObject root in roots.ToArray())
				if(!root.dontDestroy)
					DestroyObject(root);
			prefabs.Clear();
			building = true;
			try { levelBuilders[index](); }
			finally { building = false; }
			loadedLevel = index;
			foreach(GameObject root in roots.ToArray())
				Wake(root);
			Broadcast("OnLevelWasLoaded", index);
		}

		internal GameObject Instantiate(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Clone(original, map, null);
			foreach(KeyValuePair<Object, Object> pair in map.ToArray())
			{
				if(!(pair.Key is Component) || pair.Key is Transform)
					continue;
				for(Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
				{
					// Copies every non-readonly field, private ones too, while Unity's Instantiate
					// copies only serialized fields.
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(f.IsInitOnly)
							continue;
						object v = f.GetValue(pair.Key);
						IList list = v as IList;
						if(list != null)
						{
							IList copy = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType());
							for(int i = 0; i < list.Count; i++)
								if(copy is Array)
									copy[i] = Mapped(map, list[i]);
								else
									copy.Add(Mapped(map, list[i]));
							v = copy;
						}
						f.SetValue(pair.Value, Mapped(map, v));
					}
				}
			}
			clone.name = original.name + "(Clone)";
			clone.isAsset = false;
			roots.Add(clone);
			if(position.HasValue)
			{
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation.Value;
			}
			Wake(clone);
			return clone;
		}

		static object Mapped(Dictionary<Object, Object> map, object v)
		{
			Object mapped;
			return v is Object && map.TryGetValue((Object)v, out mapped) ? mapped : v;
		}

		GameObject Clone(GameObject original, Dictionary<Object, Object> map, Transform parent)
		{
			GameObject go = new GameObject(original.name, true);
			go.cloned = true;
			if(parent != null)
				go.transform.SetParent(parent, false);
			go.tag = original.tag;
			go.SetActive(original.activeSelf);
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			foreach(Component c in original.components)
			{
				if(c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach(Transform child in original.transform.children)
				Clone(child.gameObject, map, go.transform);
			return go;
		}

		void Physics()
		{
			List<Collider> colliders = ActiveObjects().SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled && !c.doomed).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			// Any overlapping enabled colliders on two objects exchange trigger or collision
			// messages, while Unity needs a Rigidbody on at least one of them.
			for(int i = 0; i < colliders.Count; i++)
				for(int j = i + 1; j < colliders.Count; j++)
					if(colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
						now.Add(Tuple.Create(colliders[i], colliders[j]));
			foreach(Tuple<Collider, Collider> p in now)
			{
				bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
				if(!contacts.Contains(p))
				{
					if(trigger)
						Contact(p, "OnTriggerEnter", p.Item2, p.Item1);
					else
						Contact(p, "OnCollisionEnter", new Collision(p.Item2), new Collision(p.Item1));
				}
				else if(trigger)
					Contact(p, "OnTriggerStay", p.Item2, p.Item1);
			}
			foreach(Tuple<Collider, Collider> p in contacts)
				if(!now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger) && !p.Item1.destroyed && !p.Item2.destroyed)
					Contact(p, "OnTriggerExit", p.Item2, p.Item1);
			contacts = now;
		}

		static void Contact(Tuple<Collider, Collider> p, string message, object toFirst, object toSecond)
		{
			p.Item1.gameObject.SendMessage(message, toFirst);
			p.Item2.gameObject.SendMessage(message, toSecond);
		}
	}
}
