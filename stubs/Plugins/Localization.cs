// Stand-in for NGUI's Localization: a CSV of "KEY,Language1,Language2..." rows, one column per language.
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public static class Localization
{
	static Dictionary<string, string[]> m_Dictionary = new Dictionary<string, string[]>();
	static string[] m_Languages = new string[0];
	static string m_Language;
	static int m_Index = -1;

	public static Dictionary<string, string[]> dictionary { get { return m_Dictionary; } }

	// The chosen language, kept in PlayerPrefs; the first column of the table when the kept one is not in it.
	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(m_Language)) Select(PlayerPrefs.GetString("Language", "English"));
			return m_Language;
		}
		set { Select(value); }
	}

	static void Select(string lang)
	{
		m_Index = System.Array.IndexOf(m_Languages, lang);
		if (m_Index < 0 && m_Languages.Length > 0) m_Index = 0;
		m_Language = m_Index < 0 ? lang : m_Languages[m_Index];
		PlayerPrefs.SetString("Language", m_Language);
	}

	public static void LoadCSV(byte[] bytes)
	{
		List<List<string>> rows = ReadCSV(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0) return;
		List<string> header = rows[0];
		m_Languages = header.GetRange(1, header.Count - 1).ToArray();
		m_Dictionary = new Dictionary<string, string[]>();
		for (int i = 1; i < rows.Count; ++i)
		{
			List<string> row = rows[i];
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			string[] vals = new string[m_Languages.Length];
			for (int j = 0; j < vals.Length; ++j) vals[j] = j + 1 < row.Count ? row[j + 1] : "";
			m_Dictionary[row[0]] = vals;
		}
		if (!string.IsNullOrEmpty(m_Language)) Select(m_Language);
	}

	public static bool Exists(string key)
	{
		return m_Dictionary.ContainsKey(key);
	}

	// The text for the key in the chosen language (the first language when empty); the key when missing.
	public static string Get(string key)
	{
		// Nothing is loaded until LoadCSV is called, unlike NGUI, which reads its Localization
		// asset from Resources on first use.
		if (m_Index < 0 && m_Languages.Length > 0) Select(language);
		string[] vals;
		if (m_Index < 0 || !m_Dictionary.TryGetValue(key, out vals)) return key;
		return string.IsNullOrEmpty(vals[m_Index]) ? vals[0] : vals[m_Index];
	}

	// Rows of fields; a quoted field may hold commas, line breaks and doubled quotes.
	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(field.ToString()); field.Length = 0;
				rows.Add(row); row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
		rows.RemoveAll(r => r.Count == 1 && r[0].Length == 0);
		return rows;
	}
}
