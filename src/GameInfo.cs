/*
 * Loads the game's CSV tables from a Resources folder under the application's base directory into
 * static lookups, and answers small queries over them. Load must run first. It reads each table
 * through ReadTable, which uses ReadRows to split the file into cells and ParseValue to turn each
 * cell into the field whose name matches the header. Keyed tables are cleared and refilled, while
 * list and array tables are replaced by fresh ones. The level and score queries then index those
 * tables, falling back to the nearest valid level or to a zeroed score row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Reflection;

// 게임 테이블 (Resources/*.csv, 첫 줄은 필드 이름)
public class GameInfo
{
	/// <summary>
	/// Gold and Dia are aliases, so Gold has the same value as Money and Dia the same value as
	/// Cash.
	/// </summary>
	public enum PriceType { Money, Cash, Gold = Money, Dia = Cash }

	public class ItemInfo
	{
		public string index;
		public string itemType;		// Stance, Mystique, Artifact, Hat
		public string classType;	// 스탠스는 Character.eStyle, 신비는 Physical/Illusion/Weapon/Magic
		public string grade;
		public string name;
		public string desc;
		public string icon;
		public string abiliity;		// 스킬 index ('|' 구분)
		public int gatchaRate;
		public int price;
		public int sellPrice;

		// 가지고 있기만 해도 효과가 있는 아이템 (스킬이 Have 타입), 장착하지 않는다
		public bool IsHaveType
		{
			// Each index that Util.SplitForParsing yields from abiliity must be a key of
			// m_SkillTable, or the dictionary indexer throws KeyNotFoundException. The skill table
			// therefore has to be loaded before this is read.
			get { return Util.SplitForParsing(abiliity).Any(skill => m_SkillTable[skill].activeType == "Have"); }
		}
	}

	public class SkillInfo
	{
		public string index;
		public string name;
		public string sound;
		public string action;
		public string activeType;	// Skill.eActiveType
		public int activeCount;
		public string target;
		public float value1;
		public float value2;
		public float time;
		public string enchantType;	// Skill.eEnchantType
		public float enchantValue;
		public string desc;
	}

	public class LevelInfo
	{
		public int level;
		public int nextExp;
		public int rewardValueMoney;
		public int rewardValueCash;
		public int scoreBonusRate;
	}

	public class ShopInfo
	{
		public int itemID;
		public string productID;
		public string productType;	// UICashShop.eType
		public string name;
		public string desc;
		public string iconName;
		public string amount;
		public int moreAmount;
		public int morePercent;
		public int count;
		public bool firstBuy;
		public int price;
		public string priceKr;
	}

	public class AchievementInfo
	{
		public int index;
		public string id;
		public string type;
		public int step;
		public string name;
		public string desc;
		public string rewardType;
		public int rewardValue;
		public bool bIsDone;
	}

	public class AttendRewardInfo
	{
		public int index;
		public string type;
		public int value;
	}

	public class RankRewardInfo
	{
		public int index;
		public string name;
		public string first;
		public string second;
		public string third;
		public string tenthOver;
		public string fiftiethOver;
		public string hundredthOver;
	}

	public class GamblingInfo
	{
		public string group;
		public string type;
		public int count;
	}

	public class SuvivalItemInfo
	{
		public string name;
		public string desc;
		public int price;
		public float value;		// 올려주는 능력치
	}

	public class MystiqueLimitInfo
	{
		public string index;
		public int limitValue;
	}

	public class ScoreInfo
	{
		public string type;
		public int score;
		public int coin;
		public int exp;
		public int suvivalScore;
		public int suvivalCoin;
		public int suvivalExp;
	}

	/// <summary>
	/// Set true only at the very end of Load, so it stays unchanged if reading any table throws.
	/// </summary>
	public static bool IsLoaded;
	public static bool IsGSP = false;	// 별도 iOS 상품ID(…i)를 쓰는 빌드

	/// <summary>
	/// Keyed tables are filled in Load; a later row with the same key replaces the earlier one.
	/// </summary>
	public static Dictionary<string, ItemInfo> m_ItemTable = new Dictionary<string, ItemInfo>();
	public static Dictionary<string, SkillInfo> m_SkillTable = new Dictionary<string, SkillInfo>();
	public static List<LevelInfo> m_LevelTable = new List<LevelInfo>();
	public static ShopInfo[] m_ShopInfoTable = new ShopInfo[0];
	public static AchievementInfo[] m_AchievementTable = new AchievementInfo[0];
	public static List<AttendRewardInfo> m_AttendTable = new List<AttendRewardInfo>();
	public static RankRewardInfo[] m_RankInfoTable = new RankRewardInfo[0];
	public static Dictionary<string, List<GamblingInfo>> m_GamblingTable = new Dictionary<string, List<GamblingInfo>>();
	public static List<SuvivalItemInfo> m_SuvivalItemTable = new List<SuvivalItemInfo>();
	public static Dictionary<string, MystiqueLimitInfo> m_MystiqueLimitTable = new Dictionary<string, MystiqueLimitInfo>();
	public static List<string> m_MystiqueList = new List<string>();
	public static List<string> m_ArtifactList = new List<string>();
	/// <summary>
	/// Private and keyed by the row's type column; it is read only through GetScoreInfo.
	/// </summary>
	static Dictionary<string, ScoreInfo> m_ScoreTable = new Dictionary<string, ScoreInfo>();

	public static void Load()
	{
		m_ItemTable.Clear();
		m_MystiqueList.Clear();
		m_ArtifactList.Clear();
		// Items are read first, and their type also sorts each index into the Mystique or Artifact
		// name list.
		foreach (ItemInfo info in ReadTable<ItemInfo>("Item"))
		{
			m_ItemTable[info.index] = info;
			if (info.itemType == "Mystique") m_MystiqueList.Add(info.index);
			else if (info.itemType == "Artifact") m_ArtifactList.Add(info.index);
		}
		m_SkillTable.Clear();
		foreach (SkillInfo info in ReadTable<SkillInfo>("Skill"))
			m_SkillTable[info.index] = info;
		// Rows are kept in file order, and GetLevelInfo relies on that order: row 0 is level 1,
		// row 1 is level 2, and so on.
		m_LevelTable = ReadTable<LevelInfo>("Level");
		m_ShopInfoTable = ReadTable<ShopInfo>("Shop").ToArray();
		m_AchievementTable = ReadTable<AchievementInfo>("Achievement").ToArray();
		m_AttendTable = ReadTable<AttendRewardInfo>("Attend");
		m_RankInfoTable = ReadTable<RankRewardInfo>("RankReward").ToArray();
		m_GamblingTable.Clear();
		foreach (GamblingInfo info in ReadTable<GamblingInfo>("Gambling"))
		{
			// Gambling rows are grouped by their group column, keeping file order within each
			// group.
			if (!m_GamblingTable.ContainsKey(info.group))
				m_GamblingTable[info.group] = new List<GamblingInfo>();
			m_GamblingTable[info.group].Add(info);
		}
		m_SuvivalItemTable = ReadTable<SuvivalItemInfo>("SuvivalItem");
		m_MystiqueLimitTable.Clear();
		foreach (MystiqueLimitInfo info in ReadTable<MystiqueLimitInfo>("MystiqueLimit"))
			m_MystiqueLimitTable[info.index] = info;
		m_ScoreTable.Clear();
		foreach (ScoreInfo info in ReadTable<ScoreInfo>("Score"))
			m_ScoreTable[info.type] = info;
		// All tables have been read; callers can check this before using them.
		IsLoaded = true;
	}

	public static LevelInfo GetLevelInfo(int iLevel)
	{
		// The level is clamped into the table's range. With 30 rows, level 0 reads row 0 and level
		// 45 reads row 29. The table needs at least one row.
		return m_LevelTable[Mathf.Clamp(iLevel, 1, m_LevelTable.Count) - 1];
	}

	public static LevelInfo CurrentLevelInfo
	{
		get { return GetLevelInfo(PlayerInfo.Instance.m_Level); }
	}

	public static bool Isofdpm_Exists
	{
		// True if any shop row's productID equals this literal.
		get { return Array.Exists(m_ShopInfoTable, e => e.productID == "ofdpm"); }
	}

	static ScoreInfo GetScoreInfo(string type)
	{
		ScoreInfo info;
		// An unknown type gives a fresh ScoreInfo whose numbers are all 0, so GetScore, GetCoin
		// and GetExp return 0 for it.
		return m_ScoreTable.TryGetValue(type, out info) ? info : new ScoreInfo();
	}

	public static int GetScore(string type, bool bSuvival)
	{
		ScoreInfo info = GetScoreInfo(type);
		// bSuvival picks the survival column of the same row.
		return bSuvival ? info.suvivalScore : info.score;
	}

	public static int GetCoin(string type, bool bSuvival)
	{
		ScoreInfo info = GetScoreInfo(type);
		return bSuvival ? info.suvivalCoin : info.coin;
	}

	public static int GetExp(string type, bool bSuvival)
	{
		ScoreInfo info = GetScoreInfo(type);
		return bSuvival ? info.suvivalExp : info.exp;
	}

	// Resources/<name>.csv 를 읽어 첫 줄의 이름과 같은 필드에 값을 넣는다
	public static List<T> ReadTable<T>(string name) where T : new()
	{
		List<T> list = new List<T>();
		List<string[]> rows = ReadRows(name);
		if (rows.Count == 0)
			return list;
		// Each header cell is trimmed and looked up as a field of T. A header with no matching
		// public field gives null, and its column is skipped.
		FieldInfo[] fields = Array.ConvertAll(rows[0], h => typeof(T).GetField(h.Trim()));
		for (int r = 1; r < rows.Count; r++)
		{
			T row = new T();
			// A short row leaves its remaining fields at their defaults, and cells beyond the
			// header are ignored.
			for (int c = 0; c < fields.Length && c < rows[r].Length; c++)
				if (fields[c] != null)
					fields[c].SetValue(row, ParseValue(rows[r][c], fields[c].FieldType));
			list.Add(row);
		}
		return list;
	}

	public static object ParseValue(string s, Type type)
	{
		// Beyond the existing note, an empty cell gives the type's default for value types: 0 for
		// numbers and false for bool.
		if (string.IsNullOrEmpty(s))
			return type.IsValueType ? Activator.CreateInstance(type) : null;	// 빈 칸은 null
		if (type == typeof(string))
			return s;
		// Enum names must match exactly, and an unknown name makes Enum.Parse throw.
		if (type.IsEnum)
			return Enum.Parse(type, s);
		// Only "1" or "true" in any letter case gives true; any other text gives false.
		if (type == typeof(bool))
			return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
		// The invariant culture makes "1.5" parse with a dot whatever the device locale is. Text
		// that doesn't fit the type throws.
		return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	// Resources/<name>.csv 의 줄들. 따옴표("a,b", "" 는 ") 를 지원한다
	public static List<string[]> ReadRows(string name)
	{
		// A missing file makes File.ReadAllText throw, and Load then stops before IsLoaded is set.
		string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".csv"));
		List<string[]> rows = new List<string[]>();
		List<string> cells = new List<string>();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++)
		{
			// The loop runs one step past the end with a made-up '\n', so a last line without a
			// newline is still flushed.
			char ch = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				// Inside quotes, commas, newlines and '\r' are kept as text. A doubled quote adds
				// one quote, and a lone quote ends the quoted part. For example, a,"b,c",""""
				// gives the cells a, b,c and a single quote character.
				if (ch != '"') sb.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
				else quoted = false;
			}
			else if (ch == '"') quoted = true;
			else if (ch == ',') { cells.Add(sb.ToString()); sb.Length = 0; }
			else if (ch == '\n')
			{
				cells.Add(sb.ToString()); sb.Length = 0;
				// A blank line is a single empty cell and is skipped, but a line such as ",," is
				// kept as three empty cells.
				if (cells.Count > 1 || cells[0].Length > 0)
					rows.Add(cells.ToArray());
				cells.Clear();
			}
			else if (ch != '\r') sb.Append(ch);
		}
		return rows;
	}
}
