using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Special rounds, survival and the result screen, played by a joined player who has done the tutorial.
	public class RoundTests
	{
		const float Budget = 120f;	// frames run faster than real time; the HTTP round trips do not

		/// <summary>
		/// Every wait here is bounded by Budget. PlayerInfo is touched only once login has
		/// finished, and tutorial state 5 is set before the scene load is awaited.
		/// </summary>
		static Play JoinedInLobby()
		{
			Play play = new Play().Join("round@test");
			Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_bIsLogined, Budget));
			PlayerInfo.Instance.m_TutorialState = 5;	// a player past the tutorial, whose own steps stop the stage
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, Budget));
			DebugMode.instance.isDebug = true;	// lifts the stage gate
			return play;
		}

		// Stage N (from 1) of the normal or hard list, from the lobby's stage start.
		static GameManager StartStage(Play play, bool hard, int stage)
		{
			// Set before the stage start, which picks the list. The same stage number on the two
			// lists is a different round, e.g. 6 is PVP only when hard.
			GameMode.IsHard = hard;
			// OpenShop takes a zero-based index: stage 4 sends "call UIManager.OpenShop False 3".
			play.Host.Run("call UIManager.OpenShop False " + (stage - 1));
			play.Host.Run("call UIManager.StageStart");
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance.m_IsGameStart, Budget), "the stage did not start");
			return GameManager.Instance;
		}

		// This scene's result screen (the screens' static Instance may still be a previous scene's).
		static UIPanel_ResultControl Result()
		{
			return UIManager.Instance.m_UIResult.GetComponent<UIPanel_ResultControl>();
		}

		// The hero falls; the result screen shows its score, money and exp, and its OK goes back to the lobby.
		static void LoseAndLeave(Play play, GameManager gm)
		{
			// A sliver of life rather than zero; the round's own life drain takes the rest.
			gm.m_Hero.Life = 0.01f;
			// Result_OK is run only once its button is shown, since the screen's panels come up in
			// turn.
			Assert.True(play.Host.WaitUntil(() => Result().m_FailStage.GetComponent<UIPanel_Result>().m_ResultOKBtn.activeInHierarchy, Budget), "no result OK");
			play.Host.Run("call UIPanel_Result.Result_OK");
			// Checked with no wait: Result_OK switches to the lobby within its own call.
			Assert.True(UIManager.Instance.m_Lobby.activeSelf);
		}

		[Fact]
		public void SpeedSmashBossRaidAndPvpRoundsRunTheirOwnBehaviour()
		{
			using (Play play = JoinedInLobby())
			{
				GameManager gm = StartStage(play, false, 4);
				Assert.Equal(GameMode.eMode.SpeedRound, GameMode.m_Mode);
				// After 2 s the clock must have dropped by at least one second and not yet run
				// out. With a 30 s limit, remainTime lies in 1..29.
				play.Host.Wait(2f);
				Assert.InRange(gm.remainTime, 1f, Config.m_CurInfo.timeLimit - 1f);	// the round's clock runs down
				LoseAndLeave(play, gm);

				// The returned manager is not kept. The gm from the first stage is used
				// throughout, so every stage started from this lobby runs on that same
				// GameManager.
				StartStage(play, false, 8);
				Assert.Equal(GameMode.eMode.SmashRound, GameMode.m_Mode);
				Assert.Equal(Config.m_CurInfo.GetStreamEnemy(), StreamManager.Instance.DropObjMax);	// won by smashing that many
				LoseAndLeave(play, gm);

				StartStage(play, false, 10);
				Assert.Equal(GameMode.eMode.BossRound, GameMode.m_Mode);
				Assert.True(BossManager.IsActive);
				// The boss may come in later than the start, hence the 10 s wait.
				Assert.True(play.Host.WaitUntil(() => StreamManager.Instance.GetEnemyList().OfType<Enemy>().Any(e => e.BossLife > 0), 10f), "no boss came");
				LoseAndLeave(play, gm);

				StartStage(play, false, 18);
				Assert.Equal(GameMode.eMode.BossRound_Raid, GameMode.m_Mode);
				Assert.True(BossManager.IsActive && StreamManager.Instance.m_Boss_Raid != null);	// the raid boss stands and sends its men
				Assert.True(play.Host.WaitUntil(() => StreamManager.Instance.GetEnemyList().Count > 0, 10f), "the raid boss sent no one");
				LoseAndLeave(play, gm);

				StartStage(play, true, 6);
				Assert.Equal(GameMode.eMode.PVP, GameMode.m_Mode);
				Assert.True(PVPManager.Instance.m_bEntered && BossManager.IsActive);
				LoseAndLeave(play, gm);
			}
		}

		[Fact]
		public void BossRoundShowsTheBossBarsAndIsWonByStrikingTheBossDown()
		{
			using (Play play = JoinedInLobby())
			{
				GameManager gm = StartStage(play, false, 10);
				Assert.Equal(GameMode.eMode.BossRound, GameMode.m_Mode);
				UIHUD hud = UIHUD.Instance;
				Assert.True(hud.m_BossLifeBar.gameObject.activeInHierarchy && !hud.m_KillCount.gameObject.activeInHierarchy && !hud.m_LifeBar.gameObject.activeInHierarchy);
				// each time the boss falls its bar loses a share of Stage.csv's bossLife; down for good, it gets up once more, and its last fall wins
				float bar = 1f;
				int drops = 0;
				// Counts a drop only when the bar falls more than 0.001 below the last reading; a
				// rise just resets the reading. 1.0 to 0.8 counts one; 0.8 back to 1.0 counts
				// none.
				Action fall = () =>
				{
					if (hud.m_BossLifeBar.fillAmount < bar - 0.001f)
						drops++;
					bar = hud.m_BossLifeBar.fillAmount;
				};
				// the round's life drains; the test counts the boss's falls
				play.Fight(() => gm.GameWin, 600, () => { gm.m_Hero.Heal(PlayerInfo.Instance.m_Stat.m_fLife, false); fall(); });
				// One more reading once the fight has stopped, so a fall on its last step is
				// counted too.
				fall();
				Assert.True(gm.GameWin, "the boss round was not won");
				// The count may fall short of bossLife by up to three, since falls between
				// readings are missed. A bossLife of 10 needs at least 7.
				Assert.True(drops >= Config.m_CurInfo.bossLife - 3, "the bar fell " + drops + " times");
				Assert.True(play.Host.WaitUntil(() => Result().m_FailStage.GetComponent<UIPanel_Result>().m_ClearTitle.activeSelf, Budget), "no clear");
			}
		}

		[Fact]
		public void WeaponRoundsArmTheHeroAndTheLightSwordCutsItsKills()
		{
			using (Play play = JoinedInLobby())
			{
				GameManager gm = StartStage(play, false, 9);
				Assert.Equal(GameMode.eMode.DefenderRound, GameMode.m_Mode);
				Assert.Equal(Weapon.eWeaponType.Sword, gm.m_Hero.CurWeapon.WeaponType);	// the defender's sword
				LoseAndLeave(play, gm);

				StartStage(play, false, 11);
				Assert.Equal(Weapon.eWeaponType.Dagger, gm.m_Hero.CurWeapon.WeaponType);	// daggers to throw
				LoseAndLeave(play, gm);

				StartStage(play, false, 16);
				Assert.True(BonusManager.IsActive && gm.m_Hero.CurWeapon.WeaponType == Weapon.eWeaponType.LightSword);
				// a kill by the sword falls in two, and the cut half shows its sprite (a kill by another hand does not). A one-blow enemy falls
				// to one stroke, a colour or brawler enemy to as many as its lives, while the round's crowd beats the hero: he holds out
				// and strikes until a cut body shows
				Func<bool> cut = () => Engine.Objects.Any(go => go.activeInHierarchy && go.GetComponent<Split>() != null && go.GetComponent<SpriteRenderer>().sprite != null);
				// HoldOut changes the hero's hit damage rate; the old rate is kept here and put
				// back before the loss.
				float damage = gm.m_Hero.m_fHitDamageRate;
				Play.HoldOut(gm.m_Hero);
				Assert.True(play.Fight(cut, 40, () => gm.m_Hero.Heal(PlayerInfo.Instance.m_Stat.m_fLife, false)), "no cut body");	// and the round's life drains
				gm.m_Hero.m_fHitDamageRate = damage;	// the crowd's blows end the round (its life does not drain)
				LoseAndLeave(play, gm);
			}
		}

		[Fact]
		public void SurvivalHudRanksThePlayerAndKillsFillTheFeverIntoABonusRound()
		{
			using (Play play = JoinedInLobby())
			{
				play.Host.Run("call UIRanking.ShowRank");	// the survival store shows the ranking before the start
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_RankingList.Count > 0, Budget), "no ranking");
				Assert.Contains(PlayerInfo.Instance.m_RankingList, u => u.m_iUserID == PlayerInfo.Instance.m_PlayerID);
				play.Host.Run("call UIManager.SetStoreType_Survival");
				play.Host.Run("call UIManager.UI_GameStart3");
				Assert.True(play.Host.WaitUntil(() => GameManager.Instance.m_IsGameStart, Budget), "survival did not start");
				Assert.True(GameMode.IsSuvival);
				GameManager gm = GameManager.Instance;
				gm.KillCount = StreamManager.Instance.EnemyMax - 1;	// one kill short of the fever
				play.Host.Wait(0.2f);
				UIHUD hud = UIHUD.Instance;
				// One kill short already shows more than half the fever bar.
				Assert.True(hud.m_FeverBar.fillAmount > 0.5f);
				Assert.True(play.Fight(() => BonusManager.IsActive, 40), "no bonus round");
				Assert.True(play.Host.WaitUntil(() => !BonusManager.IsActive, 60f), "the bonus round did not end");
				LoseAndLeave(play, gm);
			}
		}

		[Fact]
		public void WonStageShowsTheRewardsAndTheServerPaysTheStageTablesGradeReward()
		{
			using (Play play = JoinedInLobby())
			{
				long money = PlayerInfo.Instance.m_Money;
				GameManager gm = StartStage(play, false, 1);
				gm.StartCoroutine(gm.WinRoutine());	// what the stage's last kill starts
				Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, Budget), "no result");
				Assert.True(gm.GameWin);
				UIPanel_ResultControl result = Result();
				// the first clear opens the reward boxes, then the level reward of the stage table's first grade
				Assert.True(result.m_Selecttreasure.activeSelf);
				// RewardBoxResultOK is run only once the box's touch text is up.
				Assert.True(play.Host.WaitUntil(() => result.m_Selecttreasure.GetComponent<UIPanel_RewardBox>().m_TouchText.activeSelf, 5f));
				play.Host.Run("call UIPanel_ResultControl.RewardBoxResultOK");
				Assert.True(result.m_ClearLevelReward.activeSelf);
				// Exactly one grade reward, paid in money.
				CustomNetwork.GameResultGradeReward grade = Assert.Single(result.m_GameResultPacket.gradeReward);
				Assert.Equal((int)UIAtlasManager.eType.Money, grade.type);
				Assert.Equal(Config.m_Stages[0].gradeRewardValue1, grade.amount);
				// The level reward shows the amount unformatted, unlike the result's money label,
				// which carries commas.
				Assert.Equal(grade.amount.ToString(), result.m_ClearLevelReward.GetComponent<UIPanel_Reward_ClearLevel>().LevelSlot_Amount[0].text);
				play.Host.Run("call UIPanel_ResultControl.LevelRewardResultOK");
				Assert.False(result.m_ClearLevelReward.activeSelf);
				Assert.True(play.Host.WaitUntil(() => Result().m_FailStage.GetComponent<UIPanel_Result>().m_ResultOKBtn.activeInHierarchy, 10f), "no result OK");
				Assert.True(Result().m_FailStage.GetComponent<UIPanel_Result>().m_ClearTitle.activeSelf);
				play.Host.Run("call UIPanel_Result.Result_OK");
				Assert.True(UIManager.Instance.m_Lobby.activeSelf);
				// A lower bound, since other payouts can add to the money besides the grade and
				// stage rewards.
				Assert.True(PlayerInfo.Instance.m_Money >= money + grade.amount + Config.m_Stages[0].rewardValue1);
				Assert.Equal(1, PlayerInfo.Instance.GetClearStageInfo(1).isClear);	// the clear counts, so the next stage opens
			}
		}

		[Fact]
		public void WonHardStageCountsAsClearedInHardMode()
		{
			using (Play play = JoinedInLobby())
			{
				GameManager gm = StartStage(play, true, 1);
				gm.StartCoroutine(gm.WinRoutine());
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_ClearedStages_Hard.Count > 0, Budget), "no hard clear kept");
				Assert.True(PlayerInfo.Instance.IsClearedStage(1));	// hard stage 1, numbered after the normal stages as the server and lookups have it
				Assert.Equal(1, PlayerInfo.Instance.GetClearStageInfo(1).clearCount);
			}
		}

		[Fact]
		public void WonStageWhoseResultHasNoGradeRewardArrayGoesOnToTheResult()
		{
			using (Play play = JoinedInLobby())
			{
				GameManager gm = StartStage(play, false, 1);
				gm.StartCoroutine(gm.WinRoutine());
				Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, Budget), "no result");
				UIPanel_ResultControl result = Result();
				// Cleared after the result is shown but before the reward box's OK, which is where
				// the grade rewards are read.
				result.m_GameResultPacket.gradeReward = null;	// a result packet that carries no grade-reward array
				Assert.True(play.Host.WaitUntil(() => result.m_Selecttreasure.GetComponent<UIPanel_RewardBox>().m_TouchText.activeSelf, 5f));
				play.Host.Run("call UIPanel_ResultControl.RewardBoxResultOK");
				// With no array the level reward panel never opens and the result goes straight
				// on.
				Assert.False(result.m_ClearLevelReward.activeSelf);
				Assert.True(play.Host.WaitUntil(() => result.m_FailStage.GetComponent<UIPanel_Result>().m_ResultOKBtn.activeInHierarchy, 10f), "no result OK");
			}
		}

		[Fact]
		public void WeaponLeftOnTheGroundIsClearedWithTheStageAndTheNextStageStarts()
		{
			using (Play play = JoinedInLobby())
			{
				GameManager gm = StartStage(play, false, 1);
				Weapon dropped = EffectPool.Instantiate(gm.m_WeaponObject).GetComponent<Weapon>();	// as a killed enemy drops it
				dropped.SetWeapon(Weapon.eWeaponType.Sword, 0);
				StreamManager.Instance.InsertUnit(dropped);
				LoseAndLeave(play, gm);
				// Leaving the stage empties the unit list, dropped weapons included.
				Assert.Empty(StreamManager.Instance.GetEnemyList());
				// A clean start of the same stage shows nothing was left behind.
				StartStage(play, false, 1);
			}
		}

		[Fact]
		public void LostStageShowsTheResultWithHalfTheStageReward()
		{
			using (Play play = JoinedInLobby())
			{
				long money = PlayerInfo.Instance.m_Money;
				int exp = PlayerInfo.Instance.m_Exp;
				GameManager gm = StartStage(play, false, 1);
				gm.m_Hero.Life = 0.01f;
				Assert.True(play.Host.WaitUntil(() => Result().m_FailStage.GetComponent<UIPanel_Result>().m_ResultOKBtn.activeInHierarchy, Budget), "no result OK");
				Assert.False(gm.GameWin);
				Assert.False(Result().m_Selecttreasure.activeSelf);
				Assert.True(Result().m_FailStage.GetComponent<UIPanel_Result>().m_FailTitle.activeSelf);
				// The label is formatted with commas: "1,250" reads as 1250.
				int shown = int.Parse(Result().m_FailStage.GetComponent<UIPanel_Result>().m_GameMoney_Label.text.Replace(",", ""));
				// Half by integer division: a rewardValue1 of 301 gives at least 150.
				Assert.True(shown >= Config.m_Stages[0].rewardValue1 / 2);
				play.Host.Run("call UIPanel_Result.Result_OK");
				Assert.True(UIManager.Instance.m_Lobby.activeSelf);
				// The result control still holds its packet after the lobby is back.
				CustomNetwork.GAMERESULT paid = Result().m_GameResultPacket;
				Assert.Equal(money + shown + (paid.reward.type == 0 ? paid.reward.amount : 0), PlayerInfo.Instance.m_Money);	// and the stage's reward box
				Assert.True(PlayerInfo.Instance.m_Exp >= exp + Config.m_Stages[0].rewardValue2 / 2);
			}
		}
	}
}
