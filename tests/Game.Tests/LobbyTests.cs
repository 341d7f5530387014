using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LobbyTests
	{
		// A user who joins on the login screen, whose tutorial the server then holds as done (the request the tutorial's
		// last step sends), and who starts the game again (on the server's next day when asked) into the lobby.
		static Play Veteran(bool nextDay = false)
		{
			Play play = new Play();
			play.Host.Start();
			play.Host.Wait(1f);
			foreach (string line in new[] { "type m_JoinID lobby@test", "type m_JoinPW pw1234", "type m_JoinConfirmPW pw1234", "call UILogin.Join" })
				play.Host.Run(line);
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, 60f));
			bool done = false;
			PlayerInfo.Instance.Tutorial(5, (p, ok) => done = ok);
			Assert.True(play.Host.WaitUntil(() => done, 60f));
			play.Server.Days += nextDay ? 1 : 0;
			Restart(play);
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad && PlayerInfo.Instance.m_TutorialState == 5, 60f));
			play.Host.Wait(1f);
			return play;
		}

		// The game started again on the saved state.
		static void Restart(Play play)
		{
			Engine.Reset();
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
			while (UIEscUnit.ListEscControll.Count > 0)	// the lobby's popups close first
				play.Host.Run("esc");
			play.Host.Run("esc");
			Assert.True(Shows(play, "Quit the game?"));
			play.Host.Run("call UI_Popup.OnClickCancel");
			Assert.False(Engine.QuitRequested);
			Assert.False(UIManager.EXIT_Popup.gameObject.activeSelf);
			play.Host.Run("esc");
			play.Host.Run("call UI_Popup.OnClickOk");
			Assert.True(Engine.QuitRequested);
		}
	}
}
