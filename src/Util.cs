/*
 * Static helpers for number and time math, screen coordinate conversion and a reflection-based
 * JSON save and load through PlayerPrefs. Save builds a JsonNode tree with ToNode: scalars become
 * invariant-culture strings, dictionaries arrays of key/value pairs, lists and arrays plain
 * arrays, other objects JSON objects of their saved members. Load parses the stored string and
 * FromNode walks the same shapes back, filling the given object. A value whose runtime type
 * differs from its declared reference type is wrapped with "$t" (its assembly-qualified type name)
 * and "v", so FromNode can rebuild that type. Both directions use SavedMembers, so what is written
 * and what is read stay in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;

public class Util
{
	public static float Abs(float f)
	{
		return f < 0 ? -f : f;
	}

	// fPercent(0~100) 확률로 true
	public static bool CheckProbability(float fPercent)
	{
		// A percent of 0 never gives true, since the draw is never below 0; 30 gives true when the
		// draw falls under 30.
		return UnityEngine.Random.Range(0f, 100f) < fPercent;
	}

	public static bool Inbounds(float f, float min, float max)
	{
		return f >= min && f <= max;
	}

	public static float GetDivideValue(float a, float b)
	{
		// A zero divisor yields 0 instead of infinity or NaN; GetPercent relies on this when two
		// thresholds are equal.
		return b == 0 ? 0 : a / b;
	}

	// 각도(도) 방향의 단위 벡터
	public static Vector2 GetVector(float fDegree)
	{
		float rad = fDegree * Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
	}

	// timeScale 에 상관없는 이번 프레임 시간
	public static float SafeRealTime()
	{
		// Dividing by timeScale undoes the scaling: 0.01 at timeScale 0.5 gives 0.02; with time
		// stopped it returns 0.
		return Time.timeScale > 0 ? Time.deltaTime / Time.timeScale : 0;
	}

	// 보상 3단계(1, 2, 3 번째 개수)를 막대의 1/3, 2/3, 1 위치로 보는 진행률
	public static float GetPercent(float first, float third, float second, float current)
	{
		// The parameters come as first, third, second. With first 10, second 20, third 40: current
		// 5 gives 0.5/3 ≈ 0.17, current 15 gives 1.5/3 = 0.5, current 30 gives 2.5/3 ≈ 0.83.
		if (current <= first)
			return Mathf.Clamp01(GetDivideValue(current, first)) / 3f;
		if (current <= second)
			return (1f + GetDivideValue(current - first, second - first)) / 3f;
		return Mathf.Clamp01((2f + GetDivideValue(current - second, third - second)) / 3f);
	}

	public static void DebugLog(string str)
	{
		Debug.Log(str);
	}

	public static string[] SplitForParsing(string str)
	{
		// Empty pieces are dropped, so "a//b/" gives a and b; null or empty gives an empty array.
		return string.IsNullOrEmpty(str) ? new string[0] : str.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static void SetAllVisible(Transform t, bool bVisible)
	{
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(bVisible);
	}

	// 게임 화면 좌표 -> NGUI 화면 좌표
	public static Vector3 Convert3DToNGUI(Vector3 pos, float z = 0f)
	{
		Vector3 ui = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos));
		ui.z = z;
		return ui;
	}

	// NGUI 좌표 -> GUI 좌표(왼쪽 위 원점, 픽셀)
	public static Vector2 ConvertNGUIToGUI(Vector3 pos)
	{
		Vector3 screen = UICamera.mainCamera.WorldToScreenPoint(pos);
		return new Vector2(screen.x, Screen.height - screen.y);
	}

	// 다음 하트까지 남은 시간 mm:ss
	public static string StaminaLabelToString(int iSeconds)
	{
		iSeconds = Mathf.Max(0, iSeconds);
		// 125 seconds gives "02:05"; negative input shows "00:00".
		return string.Format("{0:00}:{1:00}", iSeconds / 60, iSeconds % 60);
	}

	public static string ToRemainTimeString(long lSeconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, lSeconds));
		string time = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
		// Hours wrap at a day, so 90000 seconds shows the "~xDay" text for 1 followed by 01:00:00.
		return span.Days > 0 ? Locale.Get("~xDay", span.Days) + " " + time : time;
	}

	// date 로부터 iHours 시간이 지나지 않았으면 남은 시간, 지났으면 빈 문자열
	public static string RemainTimeCheckTimer(DateTime date, int iHours)
	{
		double remain = (date.AddHours(iHours) - DateTime.Now).TotalSeconds;
		// Rounded up, so 0.4 seconds left still shows 00:00:01 rather than vanishing early.
		return remain > 0 ? ToRemainTimeString((long)Math.Ceiling(remain)) : string.Empty;
	}

	#region Save / Load
	// public 필드와 읽고 쓰는 public 속성을 JSON 으로 PlayerPrefs 에 저장 ([DoNotSerialize] 제외)
	public static void Save<T>(T obj, string name)
	{
		PlayerPrefs.SetString(name, ToNode(obj, typeof(T)).ToJsonString());
		PlayerPrefs.Save();
	}

	public static void Load<T>(string name, T obj)
	{
		string json = PlayerPrefs.GetString(name, string.Empty);
		if (!string.IsNullOrEmpty(json) && obj != null)
			FromNode(JsonNode.Parse(json), typeof(T), obj);
	}

	static IEnumerable<MemberInfo> SavedMembers(Type t)
	{
		foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (IsSaved(f, f.FieldType) && !f.IsInitOnly)
				yield return f;
		foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			if (IsSaved(p, p.PropertyType) && p.CanRead && p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
				yield return p;
	}

	static bool IsSaved(MemberInfo m, Type type)
	{
		// Delegates and reference types from the assembly that holds Vector3 are skipped; value
		// types such as Vector3 itself pass.
		return !m.IsDefined(typeof(DoNotSerialize), true) && !typeof(Delegate).IsAssignableFrom(type)
			&& (type.IsValueType || type.Assembly != typeof(Vector3).Assembly);
	}

	static bool IsScalar(Type t)
	{
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
	}

	static JsonNode ToNode(object v, Type declared)
	{
		if (v == null)
			return null;
		Type t = v.GetType();
		// A field declared as object holding an int is written as {"$t": type name, "v": "5"}.
		if (t != declared && !declared.IsValueType)
			return new JsonObject { ["$t"] = t.AssemblyQualifiedName, ["v"] = ToNode(v, t) };
		if (t == typeof(DateTime))
			return JsonValue.Create(((DateTime)v).ToString("o", CultureInfo.InvariantCulture));
		if (IsScalar(t))
			return JsonValue.Create(Convert.ToString(v, CultureInfo.InvariantCulture));
		JsonArray arr = new JsonArray();
		if (v is IDictionary)
		{
			// Each entry is a two-element array [key, value], so keys of any type survive where
			// JSON object keys would have to be strings.
			Type[] args = t.GetGenericArguments();
			foreach (DictionaryEntry e in (IDictionary)v)
				arr.Add(new JsonArray(ToNode(e.Key, args[0]), ToNode(e.Value, args[1])));
			return arr;
		}
		if (v is IList)
		{
			Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			foreach (object e in (IList)v)
				arr.Add(ToNode(e, elem));
			return arr;
		}
		JsonObject obj = new JsonObject();
		foreach (MemberInfo m in SavedMembers(t))
		{
			FieldInfo f = m as FieldInfo;
			obj[m.Name] = f != null ? ToNode(f.GetValue(v), f.FieldType) : ToNode(((PropertyInfo)m).GetValue(v), ((PropertyInfo)m).PropertyType);
		}
		return obj;
	}

	static object FromNode(JsonNode node, Type t, object target = null)
	{
		if (node == null)
			return null;
		JsonObject wrapped = node as JsonObject;
		if (wrapped != null && wrapped.ContainsKey("$t"))
			return FromNode(wrapped["v"], Type.GetType((string)wrapped["$t"]), target);
		if (t == typeof(string))
			return (string)node;
		if (t == typeof(DateTime))
			return DateTime.Parse((string)node, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		// Other scalars (numbers, bools, enums, decimal) are read back from their string form by
		// GameInfo.ParseValue.
		if (IsScalar(t))
			return GameInfo.ParseValue((string)node, t);
		if (typeof(IDictionary).IsAssignableFrom(t))
		{
			Type[] args = t.GetGenericArguments();
			IDictionary dict = (IDictionary)Activator.CreateInstance(t);
			foreach (JsonNode pair in node.AsArray())
				dict[FromNode(pair[0], args[0])] = FromNode(pair[1], args[1]);
			return dict;
		}
		if (t.IsArray)
		{
			JsonArray arr = node.AsArray();
			Array array = Array.CreateInstance(t.GetElementType(), arr.Count);
			for (int i = 0; i < arr.Count; i++)
				array.SetValue(FromNode(arr[i], t.GetElementType()), i);
			return array;
		}
		if (typeof(IList).IsAssignableFrom(t))
		{
			IList list = (IList)Activator.CreateInstance(t);
			foreach (JsonNode e in node.AsArray())
				list.Add(FromNode(e, t.GetGenericArguments()[0]));
			return list;
		}
		// Load's target is filled in place; otherwise a parameterless constructor is used, and a
		// type without one is created without any constructor running.
		object obj = target ?? (t.IsValueType || t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
		JsonObject values = node.AsObject();
		foreach (MemberInfo m in SavedMembers(t))
		{
			// Members missing from the saved JSON keep their current value, so data saved before a
			// member existed still loads.
			if (!values.ContainsKey(m.Name))
				continue;
			FieldInfo f = m as FieldInfo;
			if (f != null)
				f.SetValue(obj, FromNode(values[m.Name], f.FieldType));
			else
				((PropertyInfo)m).SetValue(obj, FromNode(values[m.Name], ((PropertyInfo)m).PropertyType));
		}
		return obj;
	}
	#endregion
}
