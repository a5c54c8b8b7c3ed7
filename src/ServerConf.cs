using System;
using System.Collections.Generic;

/// <summary>
/// The game server list, read from servers.txt: one "id,name,addr,port,status" line per server.
/// </summary>
public static class ServerConf
{
    public class ServerInfo
    {
        public int ServerID;
        public string Name;
        public string Addr;
        public int Port;
        /// <summary>
        /// 0 new, 1 busy, 2 full.
        /// </summary>
        public int Status;

        /// <summary>
        /// Parses a servers.txt line or the ToString of a saved ServerInfo; throws on bad text.
        /// </summary>
        public ServerInfo(string text)
        {
            string[] strs = text.Trim().Split(',');
            ServerID = Convert.ToInt32(strs[0].Trim());
            Name = strs[1].Trim();
            Addr = strs[2].Trim();
            Port = Convert.ToInt32(strs[3].Trim());
            Status = Convert.ToInt32(strs[4].Trim());
        }

        public override string ToString()
        {
            return ServerID + "," + Name + "," + Addr + "," + Port + "," + Status;
        }
    }

    public static List<ServerInfo> ServerList = new List<ServerInfo>();

    /// <summary>
    /// Whether a saved server is still listed (same id, address and port).
    /// </summary>
    public static bool HasServerInfo(ServerInfo info)
    {
        return info != null && ServerList.Exists(s => s.ServerID == info.ServerID && s.Addr == info.Addr && s.Port == info.Port);
    }

    public static void Load()
    {
        ServerList.Clear();
        ConfFact.ReqText(SysConf.SERVERS_URL, OnLoaded);
    }

    static void OnLoaded(string text)
    {
        try
        {
            foreach (string line in text.Split('\n'))
            {
                if (line.Trim() != string.Empty)
                    ServerList.Add(new ServerInfo(line));
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception exc)
        {
            Logger.LogException(exc);
        }
    }
}
