// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string objectName = "";
		internal bool destroyed, doomed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		/// <summary>
		/// Unity's Equals compares as == does, so a destroyed object equals null; in this stub
		/// Equals is plain reference identity.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Unity's ToString puts the type in parentheses after the name; this stub gives the name
		/// alone.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>
		/// Only GameObjects can be cloned here: the cast throws for a component, which Unity's
		/// Instantiate clones together with its GameObject.
		/// </summary>
		public static Object Instantiate(Object original) { return Engine.current.Instantiate((GameObject)original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.current.Instantiate((GameObject)original, position, rotation); }
		public static void Destroy(Object obj, float t = 0f)
		{
			if(obj != null)
				obj.doomed |= t <= 0;
			if(obj != null)
				Engine.current.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.dontDestroy = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Engine engine;
		internal bool isAsset, dontDestroy, cloned;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, false) {}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			engine = Engine.current;
			isAsset = asset;
			transform = AddComponent<Transform>();
			if(!asset)
				engine.roots.Add(this);
		}

		internal bool inScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			if(value)
				engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			components.Add(c);
			if(transform != null)
				engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components)
				if(c is T)
					return (T)c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach(Transform child in transform.children)
				if(child.gameObject.activeSelf)
					found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>
		/// options is ignored: with RequireReceiver Unity logs an error when no script has the
		/// method, while this stub stays silent.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach(MonoBehaviour b in GetComponents<MonoBehaviour>())
				Engine.Call(b, methodName, value);
		}

		public static GameObject Find(string name)
		{
			foreach(GameObject root in Engine.current.roots.ToArray())
			{
				if(!root.activeSelf)
					continue;
				if(root.name == name)
					return root;
				string[] path = name.Split(new[] { '/' }, 2);
				if(path.Length == 2 && path[0] == root.name)
				{
					Transform t = root.transform.Find(path[1]);
					if(t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				Transform found = root.transform.FindActive(name);
				if(found != null)
					return found.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public NetworkView networkView { get { return gameObject.networkView; } }
		public Collider collider { get { return gameObject.collider; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		internal virtual void OnAwake() {}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal double resumeAt;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void OnAwake() { Engine.Call(this, "Awake", null); }

		public Coroutine StartCoroutine(IEnumerator routine) { return gameObject.engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return gameObject.engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		}
		public void StopCoroutine(string methodName) { gameObject.engine.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName); }
		public void Invoke(string methodName, float time) { gameObject.engine.invokes.Add(new Coroutine { owner = this, methodName = methodName, resumeAt = Engine.time + time }); }
		public void CancelInvoke() { gameObject.engine.invokes.RemoveAll(c => c.owner == this); }
		public void CancelInvoke(string methodName) { gameObject.engine.invokes.RemoveAll(c => c.owner == this && c.methodName == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		/// <summary>
		/// With worldPositionStays only world position and rotation are kept; Unity also adjusts
		/// localScale to keep the world scale, which this stub leaves unchanged.
		/// </summary>
		public void SetParent(Transform value, bool worldPositionStays = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			if(parentTransform != null)
				parentTransform.children.Remove(this);
			else
				gameObject.engine.roots.Remove(gameObject);
			parentTransform = value;
			if(value != null)
				value.children.Add(this);
			else if(!gameObject.isAsset)
				gameObject.engine.roots.Add(gameObject);
			if(worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach(string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if(t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal Transform FindActive(string name)
		{
			foreach(Transform c in children)
			{
				if(!c.gameObject.activeSelf)
					continue;
				if(c.name == name)
					return c;
				Transform found = c.FindActive(name);
				if(found != null)
					return found;
			}
			return null;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
