/*
 * Holds tuning values and the stage tables. Load builds a fresh Config from the Config rows,
 * matching each row's first cell to a public field by name through reflection and converting the
 * second cell to that field's type; unknown names are ignored. It then carries the current wave
 * over from the previous instance, reads the normal and hard stage tables and picks m_CurInfo.
 * m_CurInfo follows wave or the mode only when SetStageInfo runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

// 게임 설정값 (Resources/Config.csv: name,value) 과 스테이지 테이블
public class Config
{
	public static Config Instance;
	public static bool IsLoaded;
	public static List<StageInfo> m_Stages = new List<StageInfo>();
	public static List<StageInfo> m_HardStages = new List<StageInfo>();
	public static StageInfo m_CurInfo;

	public int wave;				// 현재 스테이지(0부터)

	// 시작 재화
	public int startCash;
	public int startGold;
	public int startStamina;
	public string startSkill;
	public string startArtifact;
	public int staminaPerSec;		// 하트 1개 생성 시간(초)
	public int tutorial2CashReward;
	public int tutorial2GoldReward;

	// 가격
	public int normalArtifactBuyPrice;
	public int rareArtifactBuyPrice;
	public int usePresentPoint;
	public int revivalPrice;		// 죽었을 때 부활 (캐시)

	// 요일 이벤트 배율
	public float daliyEventFactorMonday;
	public float daliyEventFactorTuesday;
	public float daliyEventFactorWednesday;
	public float daliyEventFactorThursday;
	public float daliyEventFactorFriday;
	public float daliyEventFactorSaturday;
	public float daliyEventFactorSunday;

	// 광고
	public int stageCountForAd;
	public int survivalKillCountForAd;

	// 몬스터 스폰 / 속도
	public int enemyMaxCount;
	public float EnemyMinDistance;
	public float EnemyMaxDistance;
	public float SpawnMinDelay;
	public float SpawnMaxDelay;
	public float SpeedMin;
	public float SpeedMax;
	public float timeattack;		// 웨이브 클리어시 추가 시간
	public float normalHatDelay;
	public float slowDodgeDelay;
	public int slowDodgeCountMin;
	public int slowDodgeCountMax;

	// 보너스
	public int bonusCountMax;
	public int bonusLifeMax;
	public float bonusSpeedFactor;

	// 확률(%)
	public float ballRate;
	public float throwWeaponRate;
	public float specialWeaponRate;
	public float specterRate;
	public float throwerRate;
	public float probabilityDeathFaceplant;
	public float probabilityDeathFlip;
	public float probabilityDeathFly;
	public float probabilityDeathSplat;

	public static void Load()
	{
		Config config = new Config();
		List<string[]> rows = GameInfo.ReadRows("Config");
		// Row 0 is skipped as the header (name,value).
		for (int i = 1; i < rows.Count; i++)
		{
			string[] row = rows[i];
			FieldInfo field = typeof(Config).GetField(row[0]);
			if (field != null)
				field.SetValue(config, GameInfo.ParseValue(row[1], field.FieldType));
		}
		// A reload keeps the stage the player is on instead of resetting wave to 0.
		if (Instance != null)
			config.wave = Instance.wave;
		Instance = config;
		m_Stages = GameInfo.ReadTable<StageInfo>("Stage");
		m_HardStages = GameInfo.ReadTable<StageInfo>("HardStage");
		config.SetStageInfo();
		IsLoaded = true;
	}

	public void SetStageInfo()
	{
		List<StageInfo> list = GameMode.IsHard ? m_HardStages : m_Stages;
		// wave is clamped to the table, e.g. wave 12 with 10 stages selects index 9.
		m_CurInfo = list[Mathf.Clamp(wave, 0, list.Count - 1)];
	}

	public float GetSpawnDelay()
	{
		// The float overload of Random.Range includes both bounds.
		return Random.Range(SpawnMinDelay, SpawnMaxDelay);
	}

	public int GetSlowDodgeCount()
	{
		// The int overload excludes the upper bound, so +1 makes slowDodgeCountMax reachable, e.g.
		// 2 and 4 yield 2, 3 or 4.
		return Random.Range(slowDodgeCountMin, slowDodgeCountMax + 1);
	}

	public bool CheckBallRate() { return Util.CheckProbability(ballRate); }
	public bool CheckThrowWeaponRate() { return Util.CheckProbability(throwWeaponRate); }
	public bool CheckSpecialWeaponRate() { return Util.CheckProbability(specialWeaponRate); }
	public bool CheckSpecterRate() { return Util.CheckProbability(specterRate); }
	public bool CheckThrowerRate() { return Util.CheckProbability(throwerRate); }
}
