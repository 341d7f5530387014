using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Playing a stage online: the booster store's start, pause and revival.
	public class StageTests
	{
		// Joins through the login screen and gets past the tutorial as a player does: its in-game Skip, the
		// tutorial stage played out to the result, then the stance tutorial's Skip; ends in the lobby.
		static Play JoinedPastTutorial(string email)
		{
			Play play = new Play().Join(email);
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance != null && GameManager.Instance.m_IsGameStart, 120f), "the tutorial stage did not start");
			// NextStep comes before the skip, as a player's tap on the text does.
			play.Host.Run("call TutorialUICustom.NextStep");
			play.Host.Run("call TutorialUICustom.SkipInGameStage");
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, 200f), "the tutorial stage did not end");
			// The result's OK leads into the stance tutorial, which the second skip passes.
			play.Host.Run("call UIManager.Result_OK");
			play.Host.Run("call TutorialUICustom.SkipInGameStage");
			Assert.True(play.Host.WaitUntil(() => TutorialUICustom.Instance.IsDone(), 60f), "the tutorial is not done");
			return play;
		}

		// World map, that stage (0 is stage 1), the booster store.
		static void OpenStageStore(Play play, int map = 0)
		{
			play.Host.Run("call UIManager.SetStoreType_Stage");
			play.Host.Run("call UIManager.OpenShop False " + map);
			Assert.True(UIManager.Instance.m_Lobby_GameStore.activeSelf);
		}

		// The booster store's start; waits until the fight runs.
		static GameManager StartNoodles(Play play)
		{
			play.Host.Run("call StoreItem.StartNoodles");
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance.m_IsGameStart, 100f), "the stage did not start");
			return GameManager.Instance;
		}

		// Starts stage 1 from the booster store and waits until the fight runs.
		static Play InStage(string email)
		{
			Play play = JoinedPastTutorial(email);
			OpenStageStore(play);
			StartNoodles(play);
			return play;
		}

		[Fact]
		public void StageStartsFromTheBoosterStoreAndTakesANoodle()
		{
			using (Play play = JoinedPastTutorial("store@test"))
			{
				OpenStageStore(play);
				int stamina = PlayerInfo.Instance.m_Stamina;
				StartNoodles(play);
				Assert.False(UIManager.Instance.m_Lobby_GameStore.activeSelf);
				// A stage starts on wave 0.
				Assert.Equal(0, Config.Instance.wave);
				// One noodle is one point of stamina.
				Assert.Equal(stamina - 1, PlayerInfo.Instance.m_Stamina);
			}
		}

		[Fact]
		public void NoNoodlesLeftShowsThePopupAndStartsNothing()
		{
			using (Play play = JoinedPastTutorial("noodles@test"))
			{
				OpenStageStore(play);
				// Emptied after the store is open, so the store shows but its start is refused.
				PlayerInfo.Instance.m_Stamina = 0;
				play.Host.Run("call StoreItem.StartNoodles");
				play.Host.Wait(1f);
				Assert.False(GameManager.Instance.m_IsGameStart);
				Assert.True(UIManager.PopupDialog.gameObject.activeSelf);
				Assert.Equal(Locale.Get("LackOfStamina"), UIManager.PopupDialog.textLabel.text);
			}
		}

		[Fact]
		public void BoosterBoughtInTheStoreCostsItsTablePriceAndIsSpentAtTheStart()
		{
			using (Play play = JoinedPastTutorial("booster@test"))
			{
				OpenStageStore(play);
				long money = PlayerInfo.Instance.m_Money;
				play.Host.Run("call StoreItem.BuyHpUp");
				play.Host.Run("call StoreItem.BuySelectItem");
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_BoosterItemInventory.Any(b => b.instantItemID == 1 && b.amount == 1), 100f), "no booster bought");
				Assert.Equal(money - GameInfo.m_SuvivalItemTable[1].price, PlayerInfo.Instance.m_Money);
				StartNoodles(play);
				Assert.Contains(StoreItemManager.eItemType.HPUp, StoreItemManager.Instance.m_UseingItem);
				// The booster is spent at the start; its inventory entry stays with amount 0.
				Assert.Equal(0, PlayerInfo.Instance.m_BoosterItemInventory.First(b => b.instantItemID == 1).amount);
			}
		}

		[Fact]
		public void EscapePausesWithTheStageAndContinueCountsDownAndResumes()
		{
			using (Play play = InStage("pause@test"))
			{
				play.Host.Run("esc");
				UI_InGame_Pause pause = UIManager.Instance.m_InGame_Pause;
				Assert.True(pause.gameObject.activeSelf);
				Assert.True(TimeScaleManager.Instance.IsGamePause);
				// The world map's name with the stage number in brackets.
				Assert.Equal(Locale.Get("WorldMapName1") + " (1)", pause.m_StageInfo_Label.text);
				play.Host.Run("call UI_InGame_Pause.Start_Continue_Game");
				Assert.Equal("3", pause._CountLabel.text);
				// The count drops once a second. At 1.5 s the label shows "2", away from the edges
				// of the tick.
				play.Host.Wait(1.5f);
				Assert.Equal("2", pause._CountLabel.text);
				Assert.True(play.Host.WaitUntil(() => !pause.gameObject.activeSelf, 3f), "the pause did not end");
				Assert.False(TimeScaleManager.Instance.IsGamePause);
				Assert.True(GameManager.Instance.m_IsGameStart);
			}
		}

		[Fact]
		public void QuitFromThePauseReturnsToTheLobby()
		{
			using (Play play = InStage("quit@test"))
			{
				play.Host.Run("esc");
				play.Host.Run("call UIManager.Quit_Game");
				// Quit_Game ends the stage and opens the lobby within its own call.
				Assert.False(GameManager.Instance.m_IsGameStart);
				Assert.True(UIManager.Instance.m_Lobby.activeSelf);
			}
		}

		// Lets the hero die and waits for the revival popup.
		static UI_Popup Dead(Play play)
		{
			GameManager.Instance.m_Hero.Life = 0.01f; // the stage's life drain takes the rest
			UI_Popup revival = UIManager.PopupRevival;
			Assert.True(play.Host.WaitUntil(() => revival.gameObject.activeSelf, 5f), "no revival offered");
			// Labelled gold, but the revival is paid in cash.
			Assert.Equal(Config.Instance.revivalPrice.ToString(), revival.GoldLabel.text);
			return revival;
		}

		[Fact]
		public void RevivalOkPaysTheGamePriceAndRevives()
		{
			using (Play play = InStage("revive@test"))
			{
				UI_Popup revival = Dead(play);
				play.Host.Wait(1.5f);
				Assert.Equal("8", revival.textLabel.text); // counting down from 10
				long cash = PlayerInfo.Instance.m_Cash;
				play.Host.Run("call UI_Popup.OnClickOk");
				Assert.True(play.Host.WaitUntil(() => GameManager.Instance.m_IsGameStart, 100f), "no revival");
				Assert.False(GameManager.Instance.m_Hero.IsDeath);
				Assert.Equal(cash - Config.Instance.revivalPrice, PlayerInfo.Instance.m_Cash);
				Assert.False(UIManager.Instance.m_UIResult.activeSelf);
			}
		}

		[Fact]
		public void RevivalCancelEndsTheGame()
		{
			using (Play play = InStage("cancel@test"))
			{
				Dead(play);
				play.Host.Run("call UI_Popup.OnClickCancel");
				Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, 100f), "no result screen");
				Assert.False(GameManager.Instance.m_IsGameStart);
				Assert.False(GameManager.Instance.GameWin);
			}
		}

		[Fact]
		public void RevivalWithTooLittleCashOpensTheCashShopAndKeepsTheOffer()
		{
			using (Play play = InStage("poor@test"))
			{
				UI_Popup revival = Dead(play);
				// One below the price, so the revival cannot be paid.
				PlayerInfo.Instance.m_Cash = Config.Instance.revivalPrice - 1;
				play.Host.Run("call UI_Popup.OnClickOk");
				Assert.Equal(Locale.Get("LackOfCash"), UIManager.Instance.m_Complete.GetComponent<UI_Complete>().m_Lable.text);
				Assert.True(UIManager.Instance.m_CashStore.gameObject.activeSelf);
				Assert.True(revival.gameObject.activeSelf);
				Assert.False(GameManager.Instance.m_IsGameStart);
				// the message closes by a tap, the shop by Escape once the lobby's popups over it are closed, and the offer counts down
				// again to its end
				play.Host.Run("click m_Complete");
				Assert.False(UIManager.Instance.m_Complete.activeSelf);
				// Each Escape closes one popup; up to five are tried until the shop is shut.
				for (int i = 0; i < 5 && UIManager.Instance.m_CashStore.gameObject.activeSelf; i++)
					play.Host.Run("esc");
				Assert.False(UIManager.Instance.m_CashStore.gameObject.activeSelf);
				// The offer is still counting down, and its end brings the result.
				Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_UIResult.activeSelf, 15f), "the offer did not run out");
			}
		}

		// Equips the start mystique into the first slot through the mystique store, then starts that stage (0 is stage 1) from the booster store.
		static GameManager EquippedInStage(Play play, int map)
		{
			play.Host.Run("call UIManager.UISet_MystiqueStore");
			play.Host.Run("call UI_SkillStore.OnClickSlot1");
			play.Host.Run("call UISlotMystique.OnClickEquip");
			Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_EquipedMystiques.Count == 1, 100f), "nothing equipped");
			OpenStageStore(play, map);
			return StartNoodles(play);
		}

		// Notes that the condition held at the end of a frame, in any frame.
		class Seen : MonoBehaviour
		{
			public Func<bool> Condition;
			public bool Held;
			void LateUpdate() { Held |= Condition(); }
		}

		[Fact]
		public void EquippedMystiqueShowsInItsSlotAndFiresAfterItsTurns()
		{
			using (Play play = JoinedPastTutorial("mystique@test"))
			{
				GameManager gm = EquippedInStage(play, 0);
				UIInGame_SlotItem_Mystique slot = UIInGame_SlotManager.Instance.m_Mystique_Slot[0].GetComponent<UIInGame_SlotItem_Mystique>();
				// startSkill is kept as a string, so the index is compared as text.
				Assert.Equal(Config.Instance.startSkill, slot.m_Item.m_Info.index.ToString());
				int turns = slot.m_Item.m_AbilityList[0].Turn;
				// The slot shows the turns left before the mystique fires.
				Assert.Equal(turns.ToString(), slot.m_SlotLabel.text);
				Play.HoldOut(gm.m_Hero);	// the test counts the mystique's turns
				// its first firing flies its name in; the slot's flash is missed when the turn's kill comes after the slot's frame
				string name = Locale.Get(slot.m_Item.m_AbilityList[0].Info.name);
				Seen fired = UIFlyIn.Instance.gameObject.AddComponent<Seen>();
				fired.Condition = () => UIFlyIn.Instance.Front_Label.text == name;
				// the stage's life drains; the test counts kills
				Assert.True(play.Fight(() => fired.Held, 200, () => gm.m_Hero.Heal(PlayerInfo.Instance.m_Stat.m_fLife, false)), "the mystique did not fire");
				// The mystique fires only after its turns, each turn being a kill.
				Assert.True(gm.KillCount >= turns);
			}
		}

		[Fact]
		public void HitsFillTheOnesGauge()
		{
			using (Play play = InStage("gauge@test"))
			{
				GameManager gm = GameManager.Instance;
				Assert.True(play.Fight(() => gm.KillCount > 0, 30), "no kill");
				// A kill is enough to put something in the gauge.
				Assert.True(UIUnitController.Instance.m_AniTheOneGage.fillAmount > 0f);
			}
		}

		[Fact]
		public void FlickStartsTheOneOnceItsGaugeIsFull()
		{
			using (Play play = JoinedPastTutorial("theone@test"))
			{
				DebugMode.instance.isDebug = true; // the debug button: any stage
				EquippedInStage(play, 6); // stage 7, where the game hands over The One's gauge
				Assert.True(play.Fight(() => UIUnitController.Instance.m_TheOne_Touch.activeSelf, 30), "The One is not ready");
				// the One's arrow, at its height in the HUD, scaled as NGUI's UI root scales the screen
				Transform arrow = UITheOne.Instance.m_TheOneArrow.transform;
				// A 720-unit-high screen maps to 2 world units, as NGUI's UI root has it.
				UITheOne.Instance.transform.localScale = Vector3.one * (2f / 720f);
				arrow.localPosition = new Vector3(0f, 100f, 0f);
				play.Host.Run("flick");
				Assert.True(SpecialAttackManager.Instance.IsTheOneActive);
				// it points at the nearest enemy's side and keeps its height
				Assert.Equal(150f, Math.Abs(arrow.localPosition.x));
				// Compared to three decimal places.
				Assert.Equal(100f, arrow.localPosition.y, 3);
			}
		}

		[Fact]
		public void SmashRoundShowsTheGuideAndTakesTheClick()
		{
			using (Play play = JoinedPastTutorial("smash@test"))
			{
				DebugMode.instance.isDebug = true; // the debug button: any stage
				OpenStageStore(play, 7); // stage 8, the smash round
				GameManager gm = StartNoodles(play);
				Assert.Equal(GameMode.eMode.SmashRound, GameMode.m_Mode);
				play.Host.Run("call TutorialUICustom.SkipInGameStage"); // the smash round's tutorial
				UIGuide_Smash guide = UIGuide_Smash.Instance;
				Assert.True(play.Fight(() => guide.m_TargetImg1.activeSelf, 30), "no smash guide");
				play.Host.Run("call UIGuide_Smash.ClickSmash");
				Assert.False(guide.m_TargetImg1.activeSelf);
				Assert.NotEqual(string.Empty, guide.m_ClickLabel.text); // BAD ... PERFECT, by the target's scale
				// a second later the smash strikes and the round goes on
				Assert.True(play.Host.WaitUntil(() => guide.m_ClickLabel.text == string.Empty, 3f), "the smash did not strike");
				Assert.True(gm.m_IsGameStart);
			}
		}
	}
}
