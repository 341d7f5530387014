using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		static GameManager Game()
		{
			// Null when the scene has no GameManager.
			return Engine.Objects.Select(go => go.GetComponent<GameManager>()).FirstOrDefault(c => c != null);
		}

		static Play InFirstStage()
		{
			Play play = new Play().AsGuestInLobby();
			// the scene's own GameManager (Instance may still name the last test's)
			Assert.True(play.Host.WaitUntil(() => Game() is GameManager gm && gm.m_IsGameStart, 10f), "the first stage did not start");
			return play;
		}

		// What the player presses next: the reward's OK, the text's OK, the button the tutorial marks, or the side an enemy stands on.
		static void PressNext(Play play)
		{
			TutorialUICustom t = TutorialUICustom.Instance;
			// The first object the tutorial has marked for a click, if any.
			GameObject marked = Engine.Objects.FirstOrDefault(go => go.GetComponent<TutorialButtonClick>() != null);
			// The order matters: a reward or text in front takes the press before any marked
			// button.
			if (t.m_Tutorial_Reward.activeSelf)
				play.Host.Run("call UI_Tutorial_Reward.NextStep");
			else if (t.m_Tutorial_Char.activeSelf)
				play.Host.Run("call TutorialUICustom.ClickText");
			else if (marked != null)
				play.Host.Run("click " + marked.name);
			else if (GameManager.Instance.IsBlueOn != GameManager.Instance.IsRedOn)
				play.Host.Run(GameManager.Instance.IsBlueOn ? "tap left" : "tap right");
			// Each press gets half a second, even when nothing was pressed.
			play.Host.Wait(0.5f);
		}

		// The stage is played to its end (the hero falls), and the result's OK takes the player back to the lobby.
		internal static void EndStage(Play play)
		{
			GameManager.Instance.m_Hero.Life = 0.01f;
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, 20f), "no result screen");	// after the revival offer runs out
			play.Host.Run("call UIManager.Result_OK");
		}

		[Fact]
		public void NewGuestsFirstStageShowsTheFirstTutorialText()
		{
			using (Play play = InFirstStage())
			{
				play.Host.Wait(2f);
				Assert.True(TutorialUICustom.Instance.m_Tutorial_Char.activeSelf);
				Assert.Contains("m_Tutorial_Label: " + Locale.Get("~Tutorial_desc_1"), play.Host.Labels());
			}
		}

		[Fact]
		public void TutorialRunsToItsEndAndPaysItsReward()
		{
			using (Play play = InFirstStage())
			{
				TutorialUICustom t = TutorialUICustom.Instance;
				Assert.True(play.Host.WaitUntil(() => t.m_InGameActive, 5f), "the in-game tutorial did not start");
				// Up to 60 presses, then the assert below reports a tutorial that never ended.
				for (int i = 0; i < 60 && t.m_InGameActive; i++)
					PressNext(play);
				Assert.False(t.m_InGameActive, "the in-game tutorial did not end");
				EndStage(play);
				// the stance tutorial: its marked buttons enchant the first stance, then its reward shows and is paid
				GameObject reward = t.m_Tutorial_Reward.GetComponent<UI_Tutorial_Reward>().StanceEnd;
				long money = 0, cash = 0;
				// Money and cash are taken before each press. When the reward shows, they hold the
				// values from before the press that paid it.
				for (int i = 0; i < 40 && !reward.activeInHierarchy; i++)
				{
					money = PlayerInfo.Instance.m_Money;
					cash = PlayerInfo.Instance.m_Cash;
					PressNext(play);
				}
				Assert.True(reward.activeInHierarchy, "the stance tutorial's reward was not shown");
				// Level 2: the first stance was enchanted once.
				Assert.Equal(2, ItemManager.m_Stances["1"].m_UserInfo.level);
				Assert.Equal(money + Config.Instance.tutorial2GoldReward, PlayerInfo.Instance.m_Money);
				Assert.Equal(cash + Config.Instance.tutorial2CashReward, PlayerInfo.Instance.m_Cash);
				for (int i = 0; i < 20 && !t.IsDone(); i++)
					PressNext(play);
				Assert.True(t.IsDone(), "the tutorial did not end");
				// A finished tutorial leaves state 2, as a skipped one does on the next start.
				Assert.Equal(2, PlayerInfo.Instance.m_TutorialState);
			}
		}

		[Fact]
		public void SkippedTutorialStaysSkippedOnTheNextStart()
		{
			using (Play play = InFirstStage())
			{
				play.Host.Run("call TutorialUICustom.SkipInGameStage");
				EndStage(play);
				play.Host.Wait(1f);
				Assert.True(TutorialUICustom.Instance.m_Tutorial_Char.activeSelf, "the stance tutorial did not open");
				play.Host.Run("call TutorialUICustom.SkipInGameStage");
				play.Host.Wait(1f);
				Assert.True(TutorialUICustom.Instance.IsDone());

				// the next start, on the same saved state
				Engine.Reset();
				typeof(PlayerInfo).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				play.AsGuestInLobby();
				play.Host.Wait(3f);
				Assert.Equal(2, PlayerInfo.Instance.m_TutorialState);
				Assert.True(TutorialUICustom.Instance.IsDone());
				// No stage starts by itself once the tutorial is done.
				Assert.False(Game().m_IsGameStart);
				Assert.DoesNotContain(play.Host.Labels(), l => l.StartsWith("m_Tutorial_Label"));
			}
		}
	}
}
