/// <summary>
/// GameMode.cs : the rules of the round being played (mode of the stage, survival or not, hard, HP style).
/// </summary>
public static class GameMode
{
	// stage modes, spelled as StageInfo.gameMode names them
	public enum eMode
	{
		Normal,
		SpeedRound,
		TrapRound,
		MobRound,
		BossRound,
		BossRound_Raid,
		DefenderRound,
		DaggerRound,
		BombRound,
		WeaponBossRound,
		RetroFilmRound,
		ThunderStormRound,
		LightSwordRound,
		NunchakuRound,
		SmashRound,
		PVP,
	}

	// how life runs out
	public enum Style
	{
		NONE,						// time limit (GameManager.remainTime)
		HPCONSUME_DEATH_SURVIVAL,	// life drains over time, death at zero
		HPCONSUME_SURVIVAL,			// life drains over time, never below 0.1
	}

	public static eMode m_Mode = eMode.Normal;
	public static Style m_Style = Style.HPCONSUME_DEATH_SURVIVAL;

	public static bool IsSuvival;
	public static bool IsHard;

	// the hero's throw weapon in a throw round (cleared by Weapon when thrown out)
	public static Weapon ThrowModeWeapon;

	public static bool IsThrowMode
	{
		get { return m_Mode == eMode.DaggerRound || m_Mode == eMode.BombRound; }
	}

	// rounds played without skills (GameManager.SetGameMode turns skills off for them)
	public static bool IsHideSkill
	{
		get
		{
			switch (m_Mode)
			{
				case eMode.SpeedRound:
				case eMode.BossRound:
				case eMode.BossRound_Raid:
				case eMode.DefenderRound:
				case eMode.DaggerRound:
				case eMode.BombRound:
				case eMode.LightSwordRound:
				case eMode.NunchakuRound:
					return true;
			}
			return false;
		}
	}

	// healers only come when life drains
	public static bool CheckHealSpawn
	{
		get { return m_Style != Style.NONE; }
	}
}
