// Stand-in for Unity's networking (Network, NetworkView, MasterServer): copies of the program on this machine talk
// over TCP on loopback (the server relays and buffers); the master server is a folder of files in the temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine {
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	public struct NetworkPlayer {
		internal int index;
		internal NetworkPlayer(int index) { this.index = index; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public class HostData {
		public string gameType, gameName, comment;
		public int connectedPlayers, playerLimit, port;
		public string[] ip;
	}

	public class NetworkView : Behaviour {
		// Scene views (made while a level is built) are numbered 1, 2, 3... and belong to the server; views of a
		// Network.Instantiate clone get the ids its player allocated; any other view is local (id 0, this copy's).
		[field: NonSerialized] public int viewID { get; internal set; }
		[NonSerialized] internal int ownerIndex;
		[NonSerialized] internal bool local = true;

		public NetworkView() {
			if (Engine.loading) Network.Register(this, ++Network.sceneViews, 0);
		}

		public NetworkPlayer owner { get { return local ? Network.player : new NetworkPlayer(ownerIndex); } }
		public bool isMine { get { return !Network.connected || local || ownerIndex == Network.player.index; } }

		public void RPC(string name, RPCMode mode, params object[] args) {
			if (!Network.connected) {
				Engine.SendMessage(gameObject, name, args);
				return;
			}
			if (!local) Network.SendRPC(Network.RpcMessage(viewID, name, mode, args), mode);
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer) {
				Engine.SendMessage(gameObject, name, args);
			}
		}
	}

	public static class Network {
		const byte Welcome = 1, Rpc = 2, Inst = 3, DestroyAll = 4;
		static readonly byte[] Accepted = new byte[0];

		class Conn {
			public TcpClient tcp;
			public BinaryWriter writer;
			public NetworkPlayer player;
			public bool open = true, gone, pending;
		}

		public static string natFacilitatorIP = string.Empty;
		public static int natFacilitatorPort;
		internal static int sceneViews, maxConnections, port;
		static bool server, client;
		static int me, nextPlayer, nextSpawn;
		static TcpListener listener;
		static Conn serverConn;
		static List<Conn> conns = new List<Conn>();
		static Queue<KeyValuePair<Conn, byte[]>> inbox = new Queue<KeyValuePair<Conn, byte[]>>();
		static List<KeyValuePair<int, byte[]>> buffered = new List<KeyValuePair<int, byte[]>>();
		static Dictionary<int, NetworkView> views = new Dictionary<int, NetworkView>();
		static List<KeyValuePair<int, GameObject>> spawned = new List<KeyValuePair<int, GameObject>>();

		public static bool isServer { get { return server; } }
		public static bool isClient { get { return client; } }
		internal static bool connected { get { return server || client; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(client ? me : 0); } }

		public static NetworkPlayer[] connections {
			get {
				if (client) return new NetworkPlayer[] { new NetworkPlayer(0) };
				return conns.ConvertAll(c => c.player).ToArray();
			}
		}

		/// <summary>
		/// This always returns false in this stub, unlike Unity, which checks whether the machine
		/// has a public address.
		/// </summary>
		public static bool HavePublicAddress() { return false; }

		/// <summary>
		/// useNat is ignored and the listener binds to loopback only, so only copies on this
		/// machine can join; a port already in use makes it return quietly, whereas Unity returns a
		/// NetworkConnectionError.
		/// </summary>
		public static void InitializeServer(int maxConnections, int port, bool useNat) {
			if (connected || serverConn != null) return;
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			try {
				l.Start();
			}
			catch (SocketException) {
				return;
			}
			listener = l;
			Network.maxConnections = maxConnections;
			Network.port = port;
			server = true;
			nextPlayer = 1;
			buffered.Clear();
			Thread t = new Thread(() => Accept(l));
			t.IsBackground = true;
			t.Start();
			Engine.Broadcast("OnServerInitialized");
		}

		/// <summary>
		/// This connects at once and only to the first address in hd.ip; a refused connection
		/// returns quietly with no OnFailedToConnect message, unlike Unity, which returns a
		/// NetworkConnectionError and reports a failed attempt through that message.
		/// </summary>
		public static void Connect(HostData hd) {
			if (connected || serverConn != null) return;
			TcpClient tcp = new TcpClient();
			try {
				tcp.Connect(hd.ip[0], hd.port);
			}
			catch (SocketException) {
				tcp.Close();
				return;
			}
			serverConn = Open(tcp, false);
		}

		public static void Disconnect() {
			bool was = connected;
			if (server) {
				listener.Stop();
				foreach (Conn c in conns) Close(c);
				conns.Clear();
				buffered.Clear();
			}
			if (serverConn != null) Close(serverConn);
			serverConn = null;
			server = client = false;
			if (was) Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		/// <summary>
		/// sendDisconnectionNotification is ignored: the client only sees its stream end either
		/// way, whereas in Unity the flag decides whether the client is told of the disconnection.
		/// </summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) {
			Conn c = conns.Find(x => x.player == target);
			if (c == null) return;
			EndFrame(c);
			c.open = false;
			conns.Remove(c);
			try {
				c.tcp.Client.Shutdown(SocketShutdown.Send);
			}
			catch (Exception) { }
			Post(c, null);
		}

		public static void RemoveRPCs(NetworkPlayer target) {
			buffered.RemoveAll(e => e.Key == target.index && e.Value[0] == Rpc);
		}

		public static void DestroyPlayerObjects(NetworkPlayer target) {
			DestroyLocal(target.index);
			if (!server) return;
			buffered.RemoveAll(e => e.Key == target.index && e.Value[0] == Inst);
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(DestroyAll);
			w.Write(target.index);
			SendAll(ms.ToArray(), null);
		}

		/// <summary>
		/// group is ignored, so clones belong to no network group that could be filtered or removed
		/// by group, unlike Unity.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			if (!connected) return Object.Instantiate(prefab, position, rotation);
			int first = (me + 1) * 100000 + nextSpawn;
			Object clone = Object.Instantiate(prefab, position, rotation);
			GameObject go = clone as GameObject ?? ((Component)clone).gameObject;
			nextSpawn += Math.Max(1, Assign(go, me, first));
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(Inst);
			w.Write(me);
			w.Write(first);
			w.Write(prefab.name);
			w.Write(position.x); w.Write(position.y); w.Write(position.z);
			w.Write(rotation.x); w.Write(rotation.y); w.Write(rotation.z); w.Write(rotation.w);
			Forward(null, ms.ToArray(), true, true);
			return clone;
		}

		// Called by the core before a level is built: the old scene and its views are gone.
		internal static void LevelLoading() {
			sceneViews = 0;
			views.Clear();
			spawned.Clear();
		}

		// Called by the core at the start of every frame (main thread): handles what the sockets brought.
		internal static void Poll() {
			List<KeyValuePair<Conn, byte[]>> batch;
			lock (inbox) {
				batch = new List<KeyValuePair<Conn, byte[]>>(inbox);
				inbox.Clear();
			}
			foreach (KeyValuePair<Conn, byte[]> m in batch) {
				Conn c = m.Key;
				if (m.Value == null) Gone(c);
				else if (m.Value == Accepted) Join(c);
				else if (c.open && (conns.Contains(c) || c == serverConn)) Handle(c, m.Value);
			}
		}

		internal static void Register(NetworkView v, int id, int ownerIndex) {
			v.viewID = id;
			v.ownerIndex = ownerIndex;
			v.local = false;
			views[id] = v;
		}

		internal static void SendRPC(byte[] msg, RPCMode mode) {
			Forward(null, msg, mode != RPCMode.Server, mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered);
		}

		/// <summary>
		/// Only int, float, bool and string arguments are encoded, and any other type throws
		/// ArgumentException, unlike Unity, whose RPCs also carry types such as Vector3,
		/// Quaternion, NetworkPlayer and NetworkViewID.
		/// </summary>
		internal static byte[] RpcMessage(int viewId, string name, RPCMode mode, object[] args) {
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(Rpc);
			w.Write(viewId);
			w.Write(name);
			w.Write((int)mode);
			w.Write(args.Length);
			foreach (object a in args) {
				if (a is int) { w.Write('i'); w.Write((int)a); }
				else if (a is float) { w.Write('f'); w.Write((float)a); }
				else if (a is bool) { w.Write('b'); w.Write((bool)a); }
				else if (a is string) { w.Write('s'); w.Write((string)a); }
				else throw new ArgumentException("RPC argument of type " + a.GetType().Name);
			}
			return ms.ToArray();
		}

		// Sends msg on its way from this copy (from == null) or relays it from a client: a client sends to the
		// server; the server sends to the other clients (relay) and keeps it for later joiners (buffer).
		static void Forward(Conn from, byte[] msg, bool relay, bool buffer) {
			if (client) {
				Send(serverConn, msg);
				return;
			}
			if (relay) SendAll(msg, from);
			if (buffer) buffered.Add(new KeyValuePair<int, byte[]>(from == null ? 0 : from.player.index, msg));
		}

		static void Handle(Conn from, byte[] msg) {
			BinaryReader r = new BinaryReader(new MemoryStream(msg));
			byte kind = r.ReadByte();
			if (kind == Welcome) {
				me = r.ReadInt32();
				client = true;
				Engine.Broadcast("OnConnectedToServer");
			}
			else if (kind == Rpc) {
				int id = r.ReadInt32();
				string name = r.ReadString();
				RPCMode mode = (RPCMode)r.ReadInt32();
				object[] args = new object[r.ReadInt32()];
				for (int i = 0; i < args.Length; i++) {
					char type = r.ReadChar();
					if (type == 'i') args[i] = r.ReadInt32();
					else if (type == 'f') args[i] = r.ReadSingle();
					else if (type == 'b') args[i] = r.ReadBoolean();
					else args[i] = r.ReadString();
				}
				if (server) Forward(from, msg, mode != RPCMode.Server, mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered);
				NetworkView v;
				if (views.TryGetValue(id, out v) && v != null) Engine.SendMessage(v.gameObject, name, args);
			}
			else if (kind == Inst) {
				int owner = r.ReadInt32(), first = r.ReadInt32();
				string name = r.ReadString();
				Vector3 pos = new Vector3();
				pos.x = r.ReadSingle(); pos.y = r.ReadSingle(); pos.z = r.ReadSingle();
				Quaternion rot = new Quaternion();
				rot.x = r.ReadSingle(); rot.y = r.ReadSingle(); rot.z = r.ReadSingle(); rot.w = r.ReadSingle();
				if (server) Forward(from, msg, true, true);
				GameObject prefab = Engine.FindPrefab(name);
				if (prefab != null) Assign((GameObject)Object.Instantiate(prefab, pos, rot), owner, first);
			}
			else if (kind == DestroyAll) {
				DestroyLocal(r.ReadInt32());
			}
		}

		static int Assign(GameObject go, int owner, int first) {
			NetworkView[] vs = go.GetComponentsInChildren<NetworkView>();
			for (int i = 0; i < vs.Length; i++) Register(vs[i], first + i, owner);
			spawned.Add(new KeyValuePair<int, GameObject>(owner, go));
			return vs.Length;
		}

		static void DestroyLocal(int owner) {
			foreach (KeyValuePair<int, GameObject> s in spawned) {
				if (s.Key == owner) Object.Destroy(s.Value);
			}
			spawned.RemoveAll(s => s.Key == owner);
		}

		// A client knocked at the server: it gets its player id, then (if not closed at once) the buffer.
		static void Join(Conn c) {
			if (!server || conns.Count >= maxConnections) {
				c.tcp.Close();
				return;
			}
			c.player = new NetworkPlayer(nextPlayer++);
			conns.Add(c);
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(Welcome);
			w.Write(c.player.index);
			Send(c, ms.ToArray());
			MasterServer.Publish();
			Engine.Broadcast("OnPlayerConnected", c.player);
			if (!c.open) return;
			foreach (KeyValuePair<int, byte[]> e in buffered) Send(c, e.Value);
		}

		static void Gone(Conn c) {
			if (c.gone) return;
			c.gone = true;
			if (server && c.player.index > 0) {
				conns.Remove(c);
				MasterServer.Publish();
				Engine.Broadcast("OnPlayerDisconnected", c.player);
			}
			else if (c == serverConn) {
				serverConn = null;
				bool was = client;
				client = false;
				if (was) Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			}
		}

		static void Close(Conn c) {
			EndFrame(c);
			c.open = false;
			c.gone = true;
			try {
				c.tcp.Client.Shutdown(SocketShutdown.Send);
			}
			catch (Exception) { }
		}

		static void Send(Conn c, byte[] msg) {
			if (c == null || !c.open) return;
			try {
				c.writer.Write(msg.Length);
				c.writer.Write(msg);
				c.pending = true;
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		// Called by the core at the end of every frame: like Unity's, what a copy sent in one frame arrives in one.
		internal static void EndFrame() {
			foreach (Conn c in conns) EndFrame(c);
			EndFrame(serverConn);
		}

		// a message of length 0 ends the frame's messages on a connection
		static void EndFrame(Conn c) {
			if (c == null || !c.open || !c.pending) return;
			c.pending = false;
			try {
				c.writer.Write(0);
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		static void SendAll(byte[] msg, Conn except) {
			foreach (Conn c in conns) {
				if (c != except) Send(c, msg);
			}
		}

		static void Post(Conn c, byte[] msg) {
			lock (inbox) inbox.Enqueue(new KeyValuePair<Conn, byte[]>(c, msg));
		}

		static Conn Open(TcpClient tcp, bool accepted) {
			tcp.NoDelay = true;
			Conn c = new Conn();
			c.tcp = tcp;
			c.writer = new BinaryWriter(tcp.GetStream());
			if (accepted) Post(c, Accepted);
			Thread t = new Thread(() => Read(c));
			t.IsBackground = true;
			t.Start();
			return c;
		}

		static void Accept(TcpListener l) {
			try {
				while (true) Open(l.AcceptTcpClient(), true);
			}
			catch (Exception) { }
		}

		// Background thread: one message is an int length and that many bytes; a frame's messages are handed on
		// together at its end (length 0); the end of the stream ends it.
		static void Read(Conn c) {
			List<byte[]> frame = new List<byte[]>();
			try {
				BinaryReader r = new BinaryReader(c.tcp.GetStream());
				while (true) {
					int n = r.ReadInt32();
					if (n == 0) {
						lock (inbox) foreach (byte[] sent in frame) Post(c, sent);
						frame.Clear();
						continue;
					}
					byte[] msg = r.ReadBytes(n);
					if (msg.Length < n) break;
					frame.Add(msg);
				}
			}
			catch (Exception) { }
			Post(c, null);
			c.tcp.Close();
		}
	}

	public sealed class MasterServer {
		public static string ipAddress = "127.0.0.1";
		public static int port = 23466;
		static HostData[] hosts = new HostData[0];
		static string entry, gameType, gameName, comment;

		static MasterServer() {
			AppDomain.CurrentDomain.ProcessExit += delegate { UnregisterHost(); };
		}

		/// <summary>
		/// The address and port only name a folder in the temp directory that hosts and clients on
		/// this machine share; no master server is contacted, unlike Unity.
		/// </summary>
		static string Folder { get { return Path.Combine(Path.GetTempPath(), "masterserver-" + ipAddress + "-" + port); } }

		public static void RegisterHost(string gameTypeName, string gameName, string comment) {
			MasterServer.gameType = gameTypeName;
			MasterServer.gameName = gameName;
			MasterServer.comment = comment;
			if (!Network.isServer) {
				Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer);
				return;
			}
			Directory.CreateDirectory(Folder);
			entry = Path.Combine(Folder, Network.port + ".host");
			Publish();
			Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
		}

		// Writes this host's entry again (players came or went).
		internal static void Publish() {
			if (entry == null || !Network.isServer) return;
			string[] lines = { gameType, gameName, comment, "127.0.0.1", Network.port.ToString(),
				(Network.connections.Length + 1).ToString(), (Network.maxConnections + 1).ToString() };
			File.WriteAllLines(entry + ".tmp", lines);
			File.Move(entry + ".tmp", entry, true);
		}

		public static void UnregisterHost() {
			if (entry == null) return;
			File.Delete(entry);
			entry = null;
		}

		/// <summary>
		/// This reads the folder at once and sends no OnMasterServerEvent, unlike Unity, which
		/// fetches the list in the background and signals HostListReceived when it arrives; here
		/// the result simply waits for PollHostList.
		/// </summary>
		public static void RequestHostList(string gameTypeName) {
			List<HostData> list = new List<HostData>();
			string[] files = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.host") : new string[0];
			Array.Sort(files);
			foreach (string file in files) {
				string[] l;
				try {
					l = File.ReadAllLines(file);
				}
				catch (IOException) {
					continue;
				}
				if (l.Length < 7 || l[0] != gameTypeName) continue;
				HostData hd = new HostData();
				hd.gameType = l[0];
				hd.gameName = l[1];
				hd.comment = l[2];
				hd.ip = new string[] { l[3] };
				hd.port = int.Parse(l[4]);
				hd.connectedPlayers = int.Parse(l[5]);
				hd.playerLimit = int.Parse(l[6]);
				list.Add(hd);
			}
			hosts = list.ToArray();
		}

		public static HostData[] PollHostList() { return hosts; }
	}
}
