/*
 * Tests the login and lobby screens against a live test server: terms, join, nickname, maintenance
 * and notice, attendance rewards, options and the debug gate. Veteran joins a user, marks the
 * tutorial done on the server and restarts the game into the lobby. Restart clears the engine and
 * the PlayerInfo singleton, so the next start reads the saved state again. Server settings come
 * from environment variables that are set only around the Play constructor and then cleared. Text
 * checks look for "name: text" lines among the host's labels.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LobbyTests
	{
		// A user who joins on the login screen, whose tutorial the server then holds as done (the request the tutorial's
		// last step sends), and who starts the game again (on the server's next day when asked) into the lobby.
		static Play Veteran(Play play = null, bool nextDay = false)
		{
			// A caller may pass a Play already made with a server setting; otherwise a new one is
			// used.
			play = (play ?? new Play()).Joined("lobby@test");
			bool done = false;
			PlayerInfo.Instance.Tutorial(5, (p, ok) => done = ok);
			Assert.True(play.Host.WaitUntil(() => done, 60f));
			// Moving the server's day on by one makes the restart's login fall on a new day for
			// attendance.
			play.Server.Days += nextDay ? 1 : 0;
			Restart(play);
			// The lobby counts as reached once the scene is loaded and the reloaded PlayerInfo
			// holds the tutorial as done.
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad && PlayerInfo.Instance.m_TutorialState == 5, 60f));
			play.Host.Wait(1f);
			return play;
		}

		// The game started again on the saved state.
		static void Restart(Play play)
		{
			Engine.Reset();
			// The private static _Instance is nulled so the next PlayerInfo.Instance is built anew
			// from the save rather than reusing the old object.
			typeof(PlayerInfo).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			play.Host.Start();
		}

		static bool Shows(Play play, string text)
		{
			return play.Host.Labels().Any(l => l.Contains(text));
		}

		[Fact]
		public void EscapeInTheLobbyAsksBeforeQuitting()
		{
			using Play play = Veteran();
			// At most ten escapes close the popups the lobby opens with; the loop stops once none
			// is still registered.
			for (int i = 0; i < 10 && UIEscUnit.ListEscControll.Count > 0; i++)	// the lobby's popups close first
				play.Host.Run("esc");
			// With no popup left, escape brings up the quit question.
			play.Host.Run("esc");
			Assert.True(Shows(play, "Quit the game?"));
			// Cancel neither quits nor leaves the exit popup open; a second escape followed by OK
			// then requests the quit.
			play.Host.Run("call UI_Popup.OnClickCancel");
			Assert.False(Engine.QuitRequested);
			Assert.False(UIManager.EXIT_Popup.gameObject.activeSelf);
			play.Host.Run("esc");
			play.Host.Run("call UI_Popup.OnClickOk");
			Assert.True(Engine.QuitRequested);
		}

		// A new Play whose server starts with that setting (README), which is then cleared.
		static Play WithServerSetting(string name, string value)
		{
			// The variable is cleared in finally, after the constructor has read it, even if the
			// constructor throws.
			Environment.SetEnvironmentVariable(name, value);
			try { return new Play(); }
			finally { Environment.SetEnvironmentVariable(name, null); }
		}

		[Fact]
		public void TermsGiveTheLoginPanelOnceBothAreChecked()
		{
			using Play play = new Play();
			play.Host.Start();
			Assert.True(play.Host.WaitUntil(() => PlayerPrefs.GetInt("First_Access") == 1, 60f));	// the version is checked
			Assert.True(Shows(play, "I agree to the terms of service"));
			// Checking only the first term keeps the terms panel open; the second check replaces
			// it with the login panel.
			play.Host.Run("toggle m_ToggleProv1 on");
			Assert.True(UILogin.Instance.m_PanelProvision.activeSelf);
			play.Host.Run("toggle m_ToggleProv2 on");
			Assert.False(UILogin.Instance.m_PanelProvision.activeSelf);
			Assert.True(UILogin.Instance.m_PanelLogin.activeSelf);
		}

		[Fact]
		public void JoinWithTheServerOutOfReachShowsTheFailureAndTheLoginPanel()
		{
			using Play play = new Play();
			play.Host.Start();
			Assert.True(play.Host.WaitUntil(() => PlayerPrefs.GetInt("First_Access") == 1, 60f));	// the version is checked
			play.Server.Stop();	// then the network fails
			foreach (string line in new[] { "type m_JoinID lost@test", "type m_JoinPW pw1234", "type m_JoinConfirmPW pw1234", "call UILogin.Join" })
				play.Host.Run(line);
			// "textLabel: " is the popup's label, so any popup text counts as the failure being
			// shown.
			Assert.True(play.Host.WaitUntil(() => Shows(play, "textLabel: "), 60f), "no failure shown");
			Assert.False(UILogin.Instance.m_LoadingIcon.activeSelf);
			Assert.True(UILogin.Instance.m_PanelLogin.activeSelf);
		}

		[Fact]
		public void NicknameIsSetAndATakenOneRefused()
		{
			using Play play = Veteran();
			using HttpClient http = new HttpClient();
			Func<string, string, JsonElement> post = (command, json) => JsonDocument.Parse(http.PostAsync(play.Server.Url + command, new StringContent(json)).Result.Content.ReadAsStringAsync().Result).RootElement;
			int other = post("Join", "{\"email\":\"other@test\",\"password\":\"pw\"}").GetProperty("userID").GetInt32();
			post("ChangeNickname", "{\"userID\":" + other + ",\"nickname\":\"Taken\"}");	// another player's name

			play.Host.Run("click NickNameBtn");
			// An empty nickname is refused at once, with no wait for the server.
			play.Host.Run("type m_Nick");
			play.Host.Run("call UINickName.OnClickNickName");
			Assert.True(Shows(play, "Enter a nickname."));
			play.Host.Run("call UI_Popup.OnClickOk");
			play.Host.Run("type m_Nick Taken");
			play.Host.Run("call UINickName.OnClickNickName");
			// The taken name is refused by the server, so the test waits for its answer.
			Assert.True(play.Host.WaitUntil(() => Shows(play, "Nickname is taken"), 60f));
			play.Host.Run("call UI_Popup.OnClickOk");
			play.Host.Run("type m_Nick Brawler");
			play.Host.Run("call UINickName.OnClickNickName");
			Assert.True(play.Host.WaitUntil(() => Shows(play, "m_LabelNickName: Brawler"), 60f));
		}

		[Fact]
		public void PlatformSignInFailsAndLeavesTheLoginPanelClosed()
		{
			// The variable is set before the Play is made and cleared in finally, whatever the
			// test's outcome.
			Environment.SetEnvironmentVariable("GAME_PLATFORM_SIGNIN", "1");
			try
			{
				using Play play = new Play();
				play.Host.Start();
				Assert.True(play.Host.WaitUntil(() => PlayerPrefs.GetInt("First_Access") == 1, 60f));
				play.Host.Frame();
				Assert.False(UILogin.Instance.m_LoadingIcon.activeSelf);	// OnPlatformLoginFail
				Assert.False(UILogin.Instance.m_PanelLogin.activeSelf);
			}
			finally { Environment.SetEnvironmentVariable("GAME_PLATFORM_SIGNIN", null); }
		}

		[Fact]
		public void MaintenanceShowsItsPopup()
		{
			using Play play = WithServerSetting("GAME_SERVER_MAINTENANCE", "600");
			play.Host.Start();
			// on the test clock the version check's answer can come before the localization is read, so that the first popup shows its key;
			// its OK loads the scene again
			Assert.True(play.Host.WaitUntil(() => Shows(play, "textLabel: "), 60f));
			play.Host.Run("call UI_Popup.OnClickOk");
			// After the reload the maintenance message shows with its text, and the login panel
			// stays closed.
			Assert.True(play.Host.WaitUntil(() => Shows(play, "Server maintenance: "), 60f));
			Assert.False(UILogin.Instance.m_PanelLogin.activeSelf);
		}

		[Fact]
		public void NoticeThenAttendanceBoardWithTheDaysRewardPaid()
		{
			using Play play = WithServerSetting("GAME_SERVER_NOTICE", "Double gold today");
			// With the next day set, the login after the restart falls on the second day.
			Veteran(play, true);
			Assert.True(Shows(play, "m_LabelNotice: Double gold today"));
			Assert.Equal(Config.Instance.startGold + GameInfo.m_AttendTable[0].value + Config.Instance.tutorial2GoldReward, PlayerInfo.Instance.m_Money);	// day 1 at the join, and the tutorial's reward
			// Escape closes the notice, which brings up the attendance board for day 2.
			play.Host.Run("esc");
			Assert.True(UIManager.Instance.m_AttendCheck.gameObject.activeSelf);	// day 2
			Assert.Equal(2, PlayerInfo.Instance.m_AttendCount);
		}

		// A new user's first day: paid at the join's login, the board shows on the lobby's return after the tutorial is done (skipped here).
		[Fact]
		public void FirstDaysAttendanceBoardShowsAfterTheTutorial()
		{
			using Play play = new Play().Joined("day1@test");
			// The join's login has already paid day 1, before the tutorial starts.
			Assert.Equal(Config.Instance.startGold + GameInfo.m_AttendTable[0].value, PlayerInfo.Instance.m_Money);
			// The new user is put straight into the tutorial's first stage; its popup is skipped,
			// and TutorialTests.EndStage ends the stage.
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance != null && GameManager.Instance.m_IsGameStart, 10f));
			foreach (string line in new[] { "call TutorialUICustom.SkipPopup", "call UI_Popup.OnClickOk" })
				play.Host.Run(line);
			TutorialTests.EndStage(play);
			Assert.True(play.Host.WaitUntil(() => Shows(play, "m_Tutorial_Label"), 10f));
			foreach (string line in new[] { "call TutorialUICustom.SkipPopup", "call UI_Popup.OnClickOk" })
				play.Host.Run(line);
			Assert.True(play.Host.WaitUntil(() => TutorialUICustom.Instance.IsDone(), 10f));
			// Back in the lobby with the tutorial done, the board is still hidden.
			Assert.False(UIManager.Instance.m_AttendCheck.gameObject.activeSelf);
			// A stage is started through the store and ended; the return to the lobby then shows
			// the board with six days remaining.
			foreach (string line in new[] { "call UIManager.SetStoreType_Stage", "call UIManager.OpenShop False 0", "call UIManager.StageStart" })
				play.Host.Run(line);
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance.m_IsGameStart, 10f));
			TutorialTests.EndStage(play);
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_AttendCheck.gameObject.activeSelf, 10f), "no attendance board");
			Assert.True(Shows(play, "m_LabelRemainDay: 6 days"));
		}

		[Fact]
		public void OptionsSwitchSoundAndVibrationAndAreSaved()
		{
			using Play play = Veteran();
			play.Host.Run("click OptionBtn");
			play.Host.Run("call UIOption.ClickBgSoundButton");
			play.Host.Run("call UIOption.ClickEffSoundButton");
			// Both sounds are switched off and the vibrate slider is set to 0.5; the reloaded
			// state then holds a vibrate value of 25.
			play.Host.Run("slide m_vibrateSlider 0.5");
			play.Host.Run("call UIOption.SetVibrate");
			Assert.True(Shows(play, "bgSoundLabel: 关"));
			Assert.Equal(0f, BGMManager.Instance.m_BGMAudioSource.volume);
			// Dropping the singleton makes the checks below read the saved settings rather than
			// the live object.
			typeof(PlayerInfo).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Assert.False(PlayerInfo.Instance.isBGSoundOn);
			Assert.False(PlayerInfo.Instance.isEffectSoundOn);
			Assert.Equal(25, PlayerInfo.Instance.m_iVibrateValue);
		}

		[Fact]
		public void DebugModeLiftsTheStageGate()
		{
			using Play play = Veteran();
			Assert.True(Shows(play, "debugLabel: not debug"));
			// With survival mode off, EnterGame checks the stage gate and refuses wave 5 for this
			// user.
			GameMode.IsSuvival = false;
			Config.Instance.wave = 5;	// a stage not open yet
			Assert.False(PlayerInfo.Instance.EnterGame(null));
			// Debug mode lets EnterGame through the gate for the same stage.
			play.Host.Run("click DebugModeBtn");
			Assert.True(Shows(play, "debugLabel: debug"));
			Assert.True(PlayerInfo.Instance.EnterGame(null));
		}
	}
}
