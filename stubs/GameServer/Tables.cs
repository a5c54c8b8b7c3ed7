// Stand-in for the game server: the data tables it reads from Assets/res/conf (plain comma rows, last column a skip flag)
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public class Tables
	{
		readonly string m_Dir;
		readonly Dictionary<string, Dictionary<int, string[]>> m_Tables = new Dictionary<string, Dictionary<int, string[]>>();

		public Tables(string confDir) { m_Dir = confDir; }

		/// <summary>The row of a table by its id (column 0); its columns as the client's XxxConfig reads them.</summary>
		public string[] Row(string table, int id) => Load(table)[id];

		public IEnumerable<string[]> Rows(string table) => Load(table).Values;

		Dictionary<int, string[]> Load(string table)
		{
			if (!m_Tables.TryGetValue(table, out var rows))
			{
				rows = new Dictionary<int, string[]>();
				foreach (string line in File.ReadAllText(Path.Combine(m_Dir, table + ".dk")).Split('\n'))
				{
					string[] cols = line.TrimEnd('\r').Split(',');
					if (line.Trim().Length == 0 || cols[cols.Length - 1].StartsWith("1")) continue;
					for (int i = 0; i < cols.Length; i++) cols[i] = cols[i].Replace("\\u2c", ",");
					rows[Int(cols[0])] = cols;
				}
				m_Tables[table] = rows;
			}
			return rows;
		}

		public static int Int(string col) => col.Trim().Length == 0 ? 0 : Convert.ToInt32(col.Trim());

		public static int[] Ints(string col)
		{
			if (col.Length == 0) return new int[0];
			return Array.ConvertAll(col.Split(','), Int);
		}
	}
}
