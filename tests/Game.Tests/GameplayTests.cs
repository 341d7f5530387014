using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameplayTests
	{
		// A new guest is put into a first stage; wait until it runs and an enemy stands in the guide on one side only.
		static Play InStage()
		{
			Play play = new Play().AsGuestInLobby();
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance != null && GameManager.Instance.m_IsGameStart, 10f), "the stage did not start");
			// the first stage opens the tutorial: its OK button, then its Skip button
			play.Host.Run("call TutorialUICustom.NextStep");
			play.Host.Run("call TutorialUICustom.SkipInGameStage");
			return play;
		}

		static bool WaitOneSide(Play play)
		{
			GameManager gm = GameManager.Instance;
			// Exactly one side lit, hero idle and out of a fatality, so a tap has one clear
			// target. True means the blue side, which callers tap as left.
			Assert.True(play.Host.WaitUntil(() => StreamManager.Instance.GetEnemyList().Count > 0 && gm.IsBlueOn != gm.IsRedOn &&
				gm.m_Hero.m_Action == Character.eAction.Idle && !gm.m_Hero.m_IsFatalityActive, 8f), "no enemy came in range");
			return gm.IsBlueOn;
		}

		[Fact]
		public void TapHitsTheEnemyOnThatSideAndMissesOnAnEmptySide()
		{
			using (Play play = InStage())
			{
				GameManager gm = GameManager.Instance;
				bool left = WaitOneSide(play);
				play.Host.Run(left ? "tap left" : "tap right");
				// the enemy may block or dodge the blow, but the hero strikes and does not miss
				Assert.Equal(Character.eAction.Attack, gm.m_Hero.m_Action);
				// A tap on the occupied side counts no miss, whatever the enemy does.
				Assert.Equal(0, gm.m_Hero.MissCount);

				// a finishing blow may start a fatality, which takes the taps until it ends
				Assert.True(play.Host.WaitUntil(() => !gm.m_Hero.m_IsFatalityActive && gm.m_Hero.m_Action == Character.eAction.Idle &&
					gm.GetTagetEnemy(left ? Unit.eDirection.Right : Unit.eDirection.Left) == null, 4f), "the other side did not stay empty");
				// Tapping the side just checked empty must count exactly one miss.
				play.Host.Run(left ? "tap right" : "tap left");
				Assert.Equal(1, gm.m_Hero.MissCount);
			}
		}

		[Fact]
		public void KillingAnEnemyRaisesKillCountAndScore()
		{
			using (Play play = InStage())
			{
				GameManager gm = GameManager.Instance;
				// Up to 20 rounds, stopping at the first kill: a blow may be blocked or dodged, so
				// one tap need not kill.
				for (int i = 0; i < 20 && gm.KillCount == 0; i++)
				{
					bool left = WaitOneSide(play);
					play.Host.Run(left ? "tap left" : "tap right");
					play.Host.Wait(0.3f);
				}
				Assert.True(gm.KillCount > 0, "no kill counted");
				Assert.True(RewardManager.Instance.RewardScore > 0, "no score");
			}
		}

		[Fact]
		public void HeroAtZeroLifeDiesAndTheResultShows()
		{
			using (Play play = InStage())
			{
				GameManager gm = GameManager.Instance;
				gm.m_Hero.Life = 0.01f; // the stage's life drain takes the rest
				// ProcessDeath stops the stage (m_IsGameStart) and plays the death
				Assert.True(play.Host.WaitUntil(() => !gm.m_IsGameStart, 3f), "the hero did not die");
				Assert.Equal(Character.eAction.Death, gm.m_Hero.m_Action);
				// ProcessDeath's Die routine hands over to GameManager.GameEnd(false), which opens the result screen
				Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, 5f), "no result screen");
				Assert.False(gm.GameWin);
			}
		}

		[Fact]
		public void KillBonusIsScaledOnceByTheScoreFactor()
		{
			using (Play play = InStage())
			{
				RewardManager reward = RewardManager.Instance;
				// The factor is set before the points go in, so both additions are scaled.
				PlayerInfo.Instance.m_Stat.m_fPointFactor = 2f;	// a score bonus
				int score = reward.RewardScore;
				reward.AddOriginScore(100);	// a kill's points, then its bonus share, as Enemy's death adds them
				reward.AddBonusFactor(0.5f);
				// Each part is truncated on its own, and scaled once: with a TotalBonusFactor of 2
				// the score rises by 200 + 100 = 300, not by 600.
				Assert.Equal(score + (int)(100 * reward.TotalBonusFactor) + (int)(50 * reward.TotalBonusFactor), reward.RewardScore);
			}
		}

		[Fact]
		public void CharacterPoolGivesTheAskedTemplateWhileAnotherIsQueued()
		{
			using (Play play = InStage())
			{
				CharacterPool.Reset();
				GameObject enemy = CharacterPool.Instantiate(StreamManager.Instance.m_EnemyPrefab);	// queues three more enemies
				// With enemies queued, asking for the raid template must still give a raid boss,
				// not a queued enemy.
				GameObject raid = CharacterPool.Instantiate(StreamManager.Instance.m_Boss_RaidPrefab);
				Assert.NotNull(raid.GetComponent<InGameBoss>());
				CharacterPool.Destroy(enemy);
				CharacterPool.Destroy(raid);
			}
		}

		[Fact]
		public void DropObjectsMeetWhatComesOverThemAndTheHitEffectTurns()
		{
			using (Play play = InStage())
			{
				// the stage's drop object: a target over it is found, one beside it is not
				DropObjManager drops = DropObjManager.Instance;
				Transform target = new GameObject("target").transform;
				// Placed exactly on the first drop effect, then one unit right, out of its reach.
				target.position = drops.GetEffect_DropObj()[0].transform.position;
				Assert.True(drops.IsDropObjDeath(target, true));
				target.position += Vector3.right;
				Assert.False(drops.IsDropObjDeath(target, true));

				// a drop object with no chain stands on the ground from the start and meets the enemies
				GameObject ground = new GameObject("ground object");
				BoxCollider2D box = ground.AddComponent<BoxCollider2D>();
				ground.AddComponent<DropObject_Obj>();
				// One 0.1 s wait lets the new drop object run before the collider is checked.
				play.Host.Wait(0.1f);
				Assert.True(box.enabled);

				EffectManager.Instance.SetEffectDestroyHit(Vector3.zero, 90f);
				// Last picks the newest active hit effect in Engine.Objects order, the one just
				// set.
				GameObject hit = Engine.Objects.Last(go => go.activeInHierarchy && go.name.StartsWith("Effect_Destroy_Hit"));
				// The 90 passed turns the effect about y, not z.
				Assert.True(hit.transform.rotation == Quaternion.Euler(0f, 90f, 0f));
			}
		}
	}
}
