// Stand-in for Unity's legacy networking, between the copies of the game running in this process (one peer each):
// no sockets; the server's address is 127.0.0.1 and any other address finds no server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Engine object is one peer. Network and NetworkView calls act on Engine.current and
	/// reach other peers by queuing closures in their inboxes, which DeliverMessages runs while the
	/// message queue is running. The server keeps the closures of buffered RPCs and network
	/// instantiations and queues them into each client on Join. Views are found by string ID in
	/// each peer's table, and RPC names are matched to [RPC] methods by reflection. State sync
	/// writes OnSerializeNetworkView values into a list that each peer reads back in the same
	/// order.
	/// </summary>
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkConnectionError { NoError, CreateSocketOrThreadFailure, ConnectionFailed, InvalidPassword, TooManyConnectedPlayers }
	public enum NetworkDisconnection { Disconnected }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute {}

	public struct NetworkPlayer
	{
		internal int index;
		internal NetworkPlayer(int index) { this.index = index; }
		/// <summary>
		/// Every player reports this fixed address, while Unity reports the address of that
		/// player's connection.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkViewID
	{
		internal string key;
		internal int ownerIndex;
		internal NetworkViewID(int owner, string key) { ownerIndex = owner; this.key = key; }
		public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
		public NetworkPlayer owner { get { return new NetworkPlayer(ownerIndex); } }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.key == b.key; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.key != b.key; }
		public override bool Equals(object o) { return o is NetworkViewID && ((NetworkViewID)o).key == key; }
		public override int GetHashCode() { return (key ?? "").GetHashCode(); }
		public override string ToString() { return "NetworkViewID " + (key ?? "unassigned"); }
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
	}

	public class BitStream
	{
		internal readonly List<object> values;
		int next;
		public bool isWriting { get; private set; }
		internal BitStream(List<object> values, bool writing) { this.values = values; isWriting = writing; }
		void Serialize<T>(ref T value)
		{
			if(isWriting)
				values.Add(value);
			else
				value = (T)values[next++];
		}
		public void Serialize(ref Vector3 value) { Serialize<Vector3>(ref value); }
		public void Serialize(ref float value) { Serialize<float>(ref value); }
		public void Serialize(ref bool value) { Serialize<bool>(ref value); }
		public void Serialize(ref int value) { Serialize<int>(ref value); }
	}

	public class NetworkView : Behaviour
	{
		NetworkViewID id;
		public int group;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;

		// A level's own view gets the same ID on every peer, from its object's name; a clone's view waits for the code.
		internal override void OnAwake()
		{
			if(id.key == null && !gameObject.cloned)
				viewID = new NetworkViewID(0, "scene:" + gameObject.name);
		}

		public NetworkViewID viewID
		{
			get { return id; }
			set
			{
				Engine e = gameObject.engine;
				if(id.key != null && e.views.ContainsKey(id.key) && e.views[id.key] == this)
					e.views.Remove(id.key);
				id = value;
				if(id.key != null)
					e.views[id.key] = this;
			}
		}

		public NetworkPlayer owner { get { return id.owner; } }
		public bool isMine { get { return id.ownerIndex == gameObject.engine.playerIndex; } }

		public static NetworkView Find(NetworkViewID viewID)
		{
			NetworkView v;
			return viewID.key != null && Engine.current.views.TryGetValue(viewID.key, out v) ? v : null;
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Engine e = Engine.current;
			if(!e.connected)
			{
				Engine.Log("Can't send RPC " + name + ": not connected");
				return;
			}
			string key = id.key;
			int sender = e.playerIndex;
			Action run = () => Engine.current.Execute(key, name, args, sender);
			if(mode == RPCMode.Server)
			{
				if(e.isClient)
					e.server.inbox.Enqueue(run);
				return;
			}
			foreach(Engine peer in e.Peers())
				peer.inbox.Enqueue(run);
			if(mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered)
				e.Buffer(sender, group, run);
			if(mode == RPCMode.All || mode == RPCMode.AllBuffered)
				e.Execute(key, name, args, sender);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Engine e = Engine.current;
			string key = id.key;
			int sender = e.playerIndex;
			Engine peer = e.Peer(target.index);
			if(peer != null)
				peer.inbox.Enqueue(() => Engine.current.Execute(key, name, args, sender));
		}
	}

	public static class Network
	{
		static Engine e { get { return Engine.current; } }

		public static NetworkPlayer player { get { return new NetworkPlayer(e.playerIndex); } }
		public static bool isServer { get { return e.isServer; } }
		public static bool isClient { get { return e.isClient; } }
		public static int maxConnections { get { return e.maxConnections; } set { e.maxConnections = value; } }
		public static string incomingPassword { get { return e.password; } set { e.password = value; } }
		public static bool isMessageQueueRunning { get { return e.messageQueueRunning; } set { e.messageQueueRunning = value; } }
		public static NetworkPlayer[] connections
		{
			get { return e.isServer ? e.clients.Select(c => new NetworkPlayer(c.playerIndex)).ToArray() : e.isClient ? new[] { new NetworkPlayer(0) } : new NetworkPlayer[0]; }
		}

		/// <summary>
		/// Always false here, while Unity checks the machine's actual addresses.
		/// </summary>
		public static bool HavePublicAddress() { return false; }
		/// <summary>
		/// Does nothing, so sending stays on for every group, whereas Unity stops RPCs and state
		/// updates for a disabled group.
		/// </summary>
		public static void SetSendingEnabled(int group, bool enabled) {}

		/// <summary>
		/// The NAT flag is ignored.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if(e.connected || Engine.servers.ContainsKey(listenPort))
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			Engine.servers[listenPort] = e;
			e.isServer = true;
			e.port = listenPort;
			e.maxConnections = connections;
			e.inbox.Enqueue(() => Engine.current.Broadcast("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort, string password = "")
		{
			Engine client = e;
			client.inbox.Enqueue(() => client.Join(IP, remotePort, password));
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			if(e.isServer)
			{
				e.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
				foreach(Engine c in e.clients.ToArray())
					CloseConnection(new NetworkPlayer(c.playerIndex), false);
				Engine.servers.Remove(e.port);
				e.buffered.Clear();
				e.isServer = false;
			}
			else if(e.isClient)
			{
				Engine server = e.server;
				NetworkPlayer me = player;
				server.clients.Remove(e);
				server.inbox.Enqueue(() => Engine.current.Broadcast("OnPlayerDisconnected", me));
				e.Leave();
			}
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Engine c = e.Peer(target.index);
			if(!e.isServer || c == null)
				return;
			e.clients.Remove(c);
			c.Leave();
			c.inbox.Enqueue(() => Engine.current.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
			if(sendDisconnectionNotification)
				e.inbox.Enqueue(() => Engine.current.Broadcast("OnPlayerDisconnected", target));
		}

		public static NetworkViewID AllocateViewID() { return new NetworkViewID(e.playerIndex, e.playerIndex + ":" + (++e.viewCounter)); }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			NetworkViewID id = AllocateViewID();
			string name = prefab.name;
			Action run = () => Engine.current.Spawn(name, position, rotation, id);
			foreach(Engine peer in e.Peers())
				peer.inbox.Enqueue(run);
			e.Buffer(e.playerIndex, group, run);
			return e.Spawn(name, position, rotation, id);
		}

		public static void Destroy(GameObject gameObject) { Destroy(gameObject.networkView.viewID); }

		public static void Destroy(NetworkViewID viewID)
		{
			Action run = () => { NetworkView v = NetworkView.Find(viewID); if(v != null) Object.Destroy(v.gameObject); };
			run();
			foreach(Engine peer in e.Peers())
				peer.inbox.Enqueue(run);
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			Action run = () =>
			{
				foreach(NetworkView v in Engine.current.views.Values.ToArray())
					if(v.viewID.ownerIndex == playerID.index)
						Object.Destroy(v.gameObject);
			};
			run();
			foreach(Engine peer in e.Peers())
				peer.inbox.Enqueue(run);
		}

		public static void RemoveRPCs(NetworkPlayer playerID) { e.buffered.RemoveAll(m => m.sender == playerID.index); }
		public static void RemoveRPCsInGroup(int group) { e.buffered.RemoveAll(m => m.group == group); }
	}

	public partial class Engine
	{
		internal class Buffered
		{
			internal int sender, group;
			internal Action run;
		}

		internal static readonly Dictionary<int, Engine> servers = new Dictionary<int, Engine>();
		internal bool isServer, isClient, messageQueueRunning = true;
		internal bool connected { get { return isServer || isClient; } }
		internal int playerIndex, port, maxConnections, nextPlayer = 1, viewCounter;
		internal string password = "";
		internal Engine server;
		internal readonly List<Engine> clients = new List<Engine>();
		internal readonly Queue<Action> inbox = new Queue<Action>();
		internal readonly List<Buffered> buffered = new List<Buffered>();
		internal readonly Dictionary<string, NetworkView> views = new Dictionary<string, NetworkView>();

		internal IEnumerable<Engine> Peers()
		{
			if(isServer)
				return clients.ToArray();
			if(isClient)
				return new[] { server }.Concat(server.clients.Where(c => c != this)).ToArray();
			return new Engine[0];
		}

		internal Engine Peer(int index)
		{
			return index == playerIndex && connected ? this : Peers().FirstOrDefault(p => p.playerIndex == index);
		}

		internal void Buffer(int sender, int group, Action run)
		{
			Engine keeper = isServer ? this : server;
			keeper.buffered.Add(new Buffered { sender = sender, group = group, run = run });
		}

		internal void Join(string ip, int remotePort, string password)
		{
			Engine s;
			NetworkConnectionError error = NetworkConnectionError.NoError;
			if(ip != "127.0.0.1" || !servers.TryGetValue(remotePort, out s))
				error = NetworkConnectionError.ConnectionFailed;
			else if(s.password.Length > 0 && s.password != password)
				error = NetworkConnectionError.InvalidPassword;
			else if(s.clients.Count >= s.maxConnections)
				error = NetworkConnectionError.TooManyConnectedPlayers;
			else
			{
				isClient = true;
				server = s;
				playerIndex = s.nextPlayer++;
				s.clients.Add(this);
				foreach(Buffered m in s.buffered)
					inbox.Enqueue(m.run);
				NetworkPlayer me = new NetworkPlayer(playerIndex);
				s.inbox.Enqueue(() => Engine.current.Broadcast("OnPlayerConnected", me));
				Broadcast("OnConnectedToServer", null);
				return;
			}
			Broadcast("OnFailedToConnect", error);
		}

		internal void Leave()
		{
			isClient = false;
			server = null;
			playerIndex = 0;
		}

		void DeliverMessages()
		{
			for(int n = inbox.Count; n > 0 && inbox.Count > 0 && messageQueueRunning; n--)
			{
				Action run = inbox.Dequeue();
				try { run(); }
				catch(Exception ex) { LogException(ex); }
			}
		}

		internal void Execute(string key, string name, object[] args, int sender)
		{
			NetworkView v;
			if(key == null || !views.TryGetValue(key, out v))
			{
				Log("RPC " + name + ": no view " + key);
				return;
			}
			foreach(MonoBehaviour b in v.gameObject.GetComponents<MonoBehaviour>())
			{
				for(Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(mi => mi.Name == name && mi.IsDefined(typeof(UnityEngine.RPC), false));
					if(m == null)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] call = new object[ps.Length];
					for(int i = 0; i < ps.Length; i++)
						call[i] = i < args.Length ? (args[i] is IConvertible && ps[i].ParameterType.IsPrimitive ? Convert.ChangeType(args[i], ps[i].ParameterType) : args[i])
							: new NetworkMessageInfo { sender = new NetworkPlayer(sender) };
					Invoke(b, m, call);
					return;
				}
			}
			Log("RPC " + name + ": no receiver on " + v.gameObject.name);
		}

		internal GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, NetworkViewID id)
		{
			GameObject go = Instantiate(prefabs[prefabName], position, rotation);
			go.networkView.viewID = id;
			return go;
		}

		void SynchronizeState()
		{
			if(!connected)
				return;
			foreach(NetworkView v in views.Values.ToArray())
			{
				if(!v.isMine || v.stateSynchronization == NetworkStateSynchronization.Off || !v.enabled || !v.gameObject.activeInHierarchy)
					continue;
				List<object> values = new List<object>();
				Serialize(v, new BitStream(values, true));
				// State is sent whenever a script writes any value, not only when it has changed,
				// as Unity's delta-compressed mode does.
				if(values.Count == 0)
					continue;
				string key = v.viewID.key;
				foreach(Engine peer in Peers())
					peer.inbox.Enqueue(() => { NetworkView r; if(Engine.current.views.TryGetValue(key, out r)) Engine.current.Serialize(r, new BitStream(values, false)); });
			}
		}

		void Serialize(NetworkView v, BitStream stream)
		{
			foreach(MonoBehaviour b in v.gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Method(b.GetType(), "OnSerializeNetworkView");
				if(m != null)
					Invoke(b, m, new object[] { stream, new NetworkMessageInfo { sender = new NetworkPlayer(v.viewID.ownerIndex) } });
			}
		}
	}
}
