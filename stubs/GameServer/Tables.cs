// Stand-in for the game server's copy of the game's data tables: the same CSV files the client ships in src/Resources,
// so that the server takes and pays what the game's own tables say.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
	public static class Tables
	{
		static readonly Dictionary<string, List<Dictionary<string, string>>> s_Tables = new Dictionary<string, List<Dictionary<string, string>>>();

		// Every row of a table (Stage, Item, Shop, Attend ...), a column name to its text.
		public static List<Dictionary<string, string>> Rows(string table)
		{
			lock (s_Tables)
			{
				List<Dictionary<string, string>> rows;
				if (!s_Tables.TryGetValue(table, out rows))
				{
					string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", table + ".csv")).Where(l => l.Length > 0).ToArray();
					string[] header = Split(lines[0]);
					rows = lines.Skip(1).Select(l => { string[] cells = Split(l); return header.Select((h, i) => (h, i < cells.Length ? cells[i] : string.Empty)).ToDictionary(c => c.h, c => c.Item2); }).ToList();
					s_Tables[table] = rows;
				}
				return rows;
			}
		}

		// The row whose first column ("index", "itemID" ...) is that number, or null.
		public static Dictionary<string, string> Row(string table, int index)
		{
			return Rows(table).FirstOrDefault(r => r.Values.First() == index.ToString());
		}

		// A value of the game's Config table (revivalPrice, tutorial2GoldReward ...).
		public static int Config(string name)
		{
			return int.Parse(Rows("Config").First(r => r["name"] == name)["value"]);
		}

		static string[] Split(string line)
		{
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { cell.Append(c); i++; }
				else if (c == '"') quoted = !quoted;
				else if (c == ',' && !quoted) { cells.Add(cell.ToString()); cell.Clear(); }
				else if (c != '\r') cell.Append(c);
			}
			cells.Add(cell.ToString());
			return cells.ToArray();
		}
	}
}
