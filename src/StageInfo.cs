/*
 * Holds one parsed stage row (mode, enemy count, limits, spawn counts per enemy type and rewards)
 * and turns the six spawn counts into a shuffled queue of enemy types.
 */
using UnityEngine;
using System.Collections.Generic;

// 스테이지 한 줄 (Resources/Stage.csv, HardStage.csv)
public class StageInfo
{
	public class EnemyDesc
	{
		public Enemy.eEnemyType type;

		public EnemyDesc(Enemy.eEnemyType _type)
		{
			type = _type;
		}
	}

	public int index;
	public string gameMode;			// GameMode.eMode
	public int enemyCount;			// 스테이지 몬스터 수
	public float timeLimit;
	public float normalWeaponRate;
	public float firePillarTimer;
	public int bossLife;
	public int bossPattern;
	public int colourMaxLifeCount;
	public int brawlerMaxLifeCount;
	// 출현 비율 (몬스터 큐에 들어가는 개수)
	public int normal;
	public int healer;
	public int colour;
	public int brawler;
	public int ribbon;
	public int angel;
	public int rewardValue1;		// 돈
	public int rewardValue2;		// 경험치
	public int gradeReward1Count;
	public int gradeReward2Count;
	public int gradeReward3Count;
	public string gradeRewardType1;
	public string gradeRewardType2;
	public string gradeRewardType3;
	public int gradeRewardValue1;
	public int gradeRewardValue2;
	public int gradeRewardValue3;

	public int[] GradeRewardCount
	{
		// A new array is built on each read, so changing it leaves the three fields as they are.
		get { return new int[3] { gradeReward1Count, gradeReward2Count, gradeReward3Count }; }
	}

	public int GetStreamEnemy()
	{
		return enemyCount;
	}

	// 비율대로 몬스터 종류를 넣고 섞는다
	public List<EnemyDesc> BuildEnemyTypeQueue()
	{
		List<EnemyDesc> list = new List<EnemyDesc>();
		// The position t is cast to Enemy.eEnemyType, so this order has to follow that enum's
		// numbering from 0.
		int[] counts = { normal, healer, colour, brawler, ribbon, angel };
		for (int t = 0; t < counts.Length; t++)
			for (int i = 0; i < counts[t]; i++)
				list.Add(new EnemyDesc((Enemy.eEnemyType)t));
		// With every count zero or below, the queue still holds one Normal enemy.
		if (list.Count == 0)
			list.Add(new EnemyDesc(Enemy.eEnemyType.Normal));
		// Fisher–Yates shuffle: Random.Range with ints excludes the upper bound, so i + 1 lets an
		// entry stay put; counts {2,0,1,0,0,0} give N,N,C in some order.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			EnemyDesc tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
		return list;
	}
}
