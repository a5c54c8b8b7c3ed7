/*
 * Runs the client end of the game-server connection. ConnectServer starts a background thread that
 * connects, reads length-prefixed JSON frames and pushes them into a locked queue, along with
 * connect and failure events. Update, called on the main thread, drains that queue and dispatches
 * each message to the handler registered under its name. Every packet carries the connection
 * number it was read under, and CloseServer bumps that number, so late packets from a closed
 * socket are dropped. Requests go out through Remote, which frames them the same way and sends on
 * the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

/// <summary>
/// TCP client of the game server. Each message is a 4-byte big-endian length and UTF-8 JSON
/// {"m": name, "a": [args]}. A reader thread queues what arrives; Update hands it out on the main
/// thread, so handlers and the connect/disconnect callbacks never run on the socket thread.
/// </summary>
class RPCMgr
{
    class Packet
    {
        /// <summary>
        /// Connection number at the time the reader pushed this packet.
        /// </summary>
        public int Conn;
        /// <summary>
        /// True for the connect event and for messages; false only for the failure event.
        /// </summary>
        public bool Up;
        /// <summary>
        /// Set only for server messages; null marks a connect or failure event.
        /// </summary>
        public string Name;
        public JsonElement[] Args;
        public string Error;
    }

    /// <summary>
    /// Wraps travel as JSON objects with their field names; the answers' handlers read them with this too.
    /// </summary>
    public static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true };

    public Action OnConnected;
    public Action OnDisConnected;
    public readonly RemoteCall Remote;

    /// <summary>
    /// Registering a name again replaces its handler.
    /// </summary>
    private Dictionary<string, Action<JsonElement[]>> _handlers = new Dictionary<string, Action<JsonElement[]>>();
    /// <summary>
    /// Shared by the reader thread and the main thread, and always used under its own lock.
    /// </summary>
    private Queue<Packet> _received = new Queue<Packet>();
    private TcpClient _client;
    // Bumped by every connect and close, so events of an older socket are dropped in Update.
    private int _conn;
    /// <summary>
    /// Set in Update once the connect event is handled; Send refuses to send while it is false.
    /// </summary>
    private bool _connected;

    public RPCMgr()
    {
        Remote = new RemoteCall(this);
    }

    public void RegisterHandler(string name, Action<JsonElement[]> handler)
    {
        _handlers[name] = handler;
    }

    public void ConnectServer(string addr, int port)
    {
        // Bumps the connection number first, so the previous reader's packets are ignored.
        CloseServer();
        TcpClient client = _client = new TcpClient();
        int conn = _conn;
        // Connect blocks, so it runs on the reader thread rather than on the caller's.
        Thread thread = new Thread(() => Receive(client, addr, port, conn));
        // A background thread does not keep the process alive at exit.
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>
    /// Closing on purpose raises no OnDisConnected: the reader's error belongs to a dropped conn.
    /// </summary>
    public void CloseServer()
    {
        _conn++;
        _connected = false;
        if (_client != null)
        {
            // Closing makes the reader's blocked read throw; its failure packet carries the old
            // number and is skipped.
            _client.Close();
            _client = null;
        }
    }

    public void Update()
    {
        while (true)
        {
            Packet p;
            // The lock covers only the dequeue, so handlers run without blocking the reader.
            lock (_received)
            {
                if (_received.Count == 0)
                {
                    return;
                }
                p = _received.Dequeue();
            }
            // Packets from a connection that has since been closed are dropped.
            if (p.Conn != _conn)
            {
                continue;
            }
            if (p.Name != null)
            {
                Action<JsonElement[]> handler;
                if (_handlers.TryGetValue(p.Name, out handler))
                {
                    handler(p.Args);
                }
                else
                {
                    Logger.LogWarning("RPC: no handler for " + p.Name);
                }
            }
            else if (p.Up)
            {
                _connected = true;
                if (OnConnected != null) OnConnected();
            }
            else
            {
                Logger.LogWarning("RPC: disconnected, " + p.Error);
                // Closing first bumps the number, so packets still queued from this socket are
                // skipped and the callback is free to reconnect.
                CloseServer();
                if (OnDisConnected != null) OnDisConnected();
            }
        }
    }

    private void Receive(TcpClient client, string addr, int port, int conn)
    {
        try
        {
            client.Connect(addr, port);
            Push(new Packet { Conn = conn, Up = true });
            NetworkStream stream = client.GetStream();
            byte[] head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head, 0, 4);
                // Big-endian length: a head of 00 00 01 2C gives a 300-byte body. A first byte of
                // 0x80 or more gives a negative size, and the allocation throws.
                byte[] body = new byte[head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]];
                stream.ReadExactly(body, 0, body.Length);
                JsonElement msg = JsonSerializer.Deserialize<JsonElement>(body);
                // A frame without an "m" or "a" property throws and ends the reader.
                Push(new Packet { Conn = conn, Up = true, Name = msg.GetProperty("m").GetString(), Args = msg.GetProperty("a").EnumerateArray().ToArray() });
            }
        }
        catch (Exception e)
        {
            // A failed connect and a dropped stream both end here as a single failure packet.
            Push(new Packet { Conn = conn, Error = e.Message });
        }
    }

    private void Push(Packet p)
    {
        lock (_received)
        {
            _received.Enqueue(p);
        }
    }

    private void Send(string name, params object[] args)
    {
        if (!_connected)
        {
            Logger.LogWarning("RPC: not connected, dropped " + name);
            return;
        }
        byte[] body = JsonSerializer.SerializeToUtf8Bytes(new { m = name, a = args }, JSON_OPTIONS);
        byte[] packet = new byte[body.Length + 4];
        // Writes the same big-endian prefix the reader expects: a 300-byte body gets 00 00 01 2C.
        packet[0] = (byte)(body.Length >> 24);
        packet[1] = (byte)(body.Length >> 16);
        packet[2] = (byte)(body.Length >> 8);
        packet[3] = (byte)body.Length;
        Buffer.BlockCopy(body, 0, packet, 4, body.Length);
        try
        {
            // Writes synchronously on the calling thread.
            _client.GetStream().Write(packet, 0, packet.Length);
        }
        catch (Exception e)
        {
            // The reader thread sees the same broken socket and reports the drop.
            Logger.LogWarning("RPC: send " + name + " failed, " + e.Message);
        }
    }

    /// <summary>
    /// One method per request; calls made while not connected are dropped.
    /// </summary>
    public class RemoteCall
    {
        private RPCMgr _rpc;

        public RemoteCall(RPCMgr rpc)
        {
            _rpc = rpc;
        }

        /// <summary>
        /// Arguments travel as a positional JSON array, so their order is the wire format.
        /// </summary>
        public void playerAuth(string uid, string version, string os, bool isPlat, string platName, string channel, string ext1, string ext2, string ext3, string ext4, string ext5)
        {
            _rpc.Send("playerAuth", uid, version, os, isPlat, platName, channel, ext1, ext2, ext3, ext4, ext5);
        }

        public void playerReconnect(string account, bool isAttach)
        {
            _rpc.Send("playerReconnect", account, isAttach);
        }

        public void playerSyncTime()
        {
            _rpc.Send("playerSyncTime");
        }

        public void playerLogout()
        {
            _rpc.Send("playerLogout");
        }

        public void playerResetIcon(string icon)
        {
            _rpc.Send("playerResetIcon", icon);
        }

        public void pveBattleStart(int pveID, long[] heroUIDs)
        {
            _rpc.Send("pveBattleStart", pveID, heroUIDs);
        }

        public void pveBattleWin(int pveID, int winStar)
        {
            _rpc.Send("pveBattleWin", pveID, winStar);
        }

        public void campBattleStart(int campID, long[] heroUIDs)
        {
            _rpc.Send("campBattleStart", campID, heroUIDs);
        }

        public void campBattleEnd(int campID, bool isWin, long[] leftUIDs, double[] leftHPRates, double[] leftEPRates, long[] rightUIDs, double[] rightHPRates, double[] rightEPRates)
        {
            _rpc.Send("campBattleEnd", campID, isWin, leftUIDs, leftHPRates, leftEPRates, rightUIDs, rightHPRates, rightEPRates);
        }

        public void buyEnergy()
        {
            _rpc.Send("buyEnergy");
        }

        public void buyCoin()
        {
            _rpc.Send("buyCoin");
        }

        public void buyShopItem(int shopID, long goodUID)
        {
            _rpc.Send("buyShopItem", shopID, goodUID);
        }

        public void itemSynthesis(int itemID)
        {
            _rpc.Send("itemSynthesis", itemID);
        }
    }
}
