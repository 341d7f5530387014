/*
 * Picks today's daily bonus from the local clock: each weekday maps to one event type and to one
 * multiplier from Config. IsDaliyEventActive needs both the player-level switch in PlayerInfo and
 * a match between the requested type and today's type. GetFactor then gives the day's multiplier.
 * The two methods read the day separately, so a pair of calls that spans midnight can mix two
 * days.
 */
using UnityEngine;
using System;

public class DaliyEventManager : MonoBehaviour {

	public enum eDaliyEventType
	{
		DrawPriceDown = 0,
		DaliyMissionRewardUp, 
		StageResultMoneyUp,
		SurvivalResultMoneyUp,
		LevelExpUp,
		EnchantProbabilityUp,
	}

	/// <summary>
	/// Set in Awake; the last instance to wake overwrites it.
	/// </summary>
	public static DaliyEventManager Instance;
	void Awake()
	{
		Instance = this;
	}
	void Update () {

	}
	public bool IsDaliyEventActive(eDaliyEventType _Type) {
		return PlayerInfo.Instance.m_DaliyEventActive && CheckTypeActive(_Type);
	}

	/// <summary>
	/// Matches by comparing enum names as strings. Example: on a Wednesday only StageResultMoneyUp
	/// returns true, while Monday and Thursday both map to DrawPriceDown.
	/// </summary>
	public bool CheckTypeActive(eDaliyEventType _Type)
	{
		string DayEventName = string.Empty;
		bool IsCheck = false;
		switch(DateTime.Now.DayOfWeek)
		{
			case DayOfWeek.Monday:
				{
					DayEventName = eDaliyEventType.DrawPriceDown.ToString();
				}
				break;
			case DayOfWeek.Tuesday:
				{
					DayEventName = eDaliyEventType.DaliyMissionRewardUp.ToString();
				}
				break;
			case DayOfWeek.Wednesday:
				{
					DayEventName = eDaliyEventType.StageResultMoneyUp.ToString();
				}
				break;
			case DayOfWeek.Thursday:
				{
					DayEventName = eDaliyEventType.DrawPriceDown.ToString();
				}
				break;
			case DayOfWeek.Friday:
				{
					DayEventName = eDaliyEventType.SurvivalResultMoneyUp.ToString();
				}
				break;
			case DayOfWeek.Saturday:
				{
					DayEventName = eDaliyEventType.LevelExpUp.ToString();
				}
				break;
			case DayOfWeek.Sunday:
				{
					DayEventName = eDaliyEventType.EnchantProbabilityUp.ToString();
				}
				break;
		}

		if (DayEventName == _Type.ToString()) {
			IsCheck = true;
		}
		return IsCheck;
	}

	/// <summary>
	/// Returns the current weekday's Config multiplier without checking any event type or whether
	/// an event is active. All seven days are covered, so the 1.0 start value is not returned.
	/// </summary>
	public float GetFactor()
	{
		float efactor = 1.0f;
		switch(DateTime.Now.DayOfWeek)
		{
		case DayOfWeek.Monday:
		{
				efactor = Config.Instance.daliyEventFactorMonday;
		}
			break;
		case DayOfWeek.Tuesday:
		{
				efactor = Config.Instance.daliyEventFactorTuesday;
		}
			break;
		case DayOfWeek.Wednesday:
		{
				efactor = Config.Instance.daliyEventFactorWednesday;
		}
			break;
		case DayOfWeek.Thursday:
		{
				efactor = Config.Instance.daliyEventFactorThursday;
		}
			break;
		case DayOfWeek.Friday:
		{
				efactor = Config.Instance.daliyEventFactorFriday;
		}
			break;
		case DayOfWeek.Saturday:
		{
				efactor = Config.Instance.daliyEventFactorSaturday;
		}
			break;
		case DayOfWeek.Sunday:
		{
				efactor = Config.Instance.daliyEventFactorSunday;
		}
			break;
		}



		return efactor;
	}
}
