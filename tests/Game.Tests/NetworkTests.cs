using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Requests made through PlayerInfo directly, with no scene driving them.
	/// </summary>
	public class NetworkTests
	{
		// Frames run without real-time pauses, so give an HTTP round trip a few real seconds (~1 ms a frame).
		const float Budget = 100f;

		/// <summary>
		/// No boot scene runs here, so the tables the answers are checked against are loaded by
		/// hand.
		/// </summary>
		static void LoadData()
		{
			Config.Load();
			GameInfo.Load();
		}

		// Joins then logs in as the game does; returns what the login answer gave the caller.
		static HttpNetwork.Packet JoinAndLogin(Play play, string pw)
		{
			// Online, so requests go to the network.
			PlayerInfo.Instance.m_LoginType = (int)PlayerInfo.eLoginType.Online;
			HttpNetwork.Packet answer = null;
			bool joined = false;
			PlayerInfo.Instance.Join("net@test", "pw", (p, ok) => joined = ok);
			play.Host.WaitUntil(() => joined, Budget);
			Assert.True(joined);
			PlayerInfo.Instance.Login("net@test", pw, (p, ok) => answer = p);
			play.Host.WaitUntil(() => answer != null, Budget);
			return answer;
		}

		[Fact]
		public void JoinThenLoginLandsTheAccountInPlayerInfo()
		{
			using (Play play = new Play())
			{
				LoadData();
				HttpNetwork.Packet p = JoinAndLogin(play, "pw");
				Assert.Equal(0, p.ERROR);
				CustomNetwork.LOGIN login = Assert.IsType<CustomNetwork.LOGIN>(p);
				Assert.True(login.userID > 0);
				Assert.Equal(login.userID, PlayerInfo.Instance.m_PlayerID);
				Assert.Equal((long)Config.Instance.startGold + GameInfo.m_AttendTable[0].value, PlayerInfo.Instance.m_Money);	// with the first day's attendance
				Assert.True(PlayerInfo.Instance.m_bIsLogined);
			}
		}

		[Fact]
		public void WrongPasswordAnswerReachesTheCaller()
		{
			using (Play play = new Play())
			{
				LoadData();
				HttpNetwork.Packet p = JoinAndLogin(play, "bad");
				// -102 is the wrong-password answer, and the player id stays at -1.
				Assert.Equal(-102, p.ERROR);
				Assert.Equal(-1, PlayerInfo.Instance.m_PlayerID);
			}
		}

		[Fact]
		public void OfflineRequestGoesToTheOfflineFunctionOnly()
		{
			using (Play play = new Play())
			{
				LoadData();
				PlayerInfo.Instance.m_LoginType = (int)PlayerInfo.eLoginType.Offline;
				HttpNetwork.offlineMode = true;
				List<HttpNetwork.Packet> answers = new List<HttpNetwork.Packet>();
				PlayerInfo.Instance.BuyStance("2", (p, ok) => answers.Add(p));
				// This waits the whole budget for a second answer that should never come.
				play.Host.WaitUntil(() => answers.Count > 1, Budget);
				// the offline function answered (null) and queued the request; the network (unknown user -1 → -101) never did
				Assert.Equal(new HttpNetwork.Packet[] { null }, answers);
				HttpNetwork.Packet queued = Assert.Single(PlayerInfo.Instance.m_OfflinePackets);
				Assert.Equal("BuyStance", queued.m_url);
			}
		}

		[Fact]
		public void QueuedOfflineRequestThatCannotBeSentStaysForTheNextLobby()
		{
			using (Play play = new Play().Joined("queue@test"))
			{
				PlayerInfo.Instance.m_LoginType = (int)PlayerInfo.eLoginType.Offline;
				HttpNetwork.offlineMode = true;
				// A null callback, because nothing waits on this answer.
				PlayerInfo.Instance.BuyStance("2", null);	// queued while offline
				PlayerInfo.Instance.m_LoginType = (int)PlayerInfo.eLoginType.Online;
				HttpNetwork.offlineMode = false;
				Func<bool> lobbyLoaded = () => UIManager.Instance != null && UIManager.Instance.m_SceneLoad && WWW.Pending == 0;
				play.Server.Stop();	// the network fails while the lobby sends the queue
				Application.LoadLevel("GameScene01_test1");
				play.Host.Frame();
				Assert.True(play.Host.WaitUntil(lobbyLoaded, Budget));
				// One frame more after the load, so the failed send has been handled.
				play.Host.Frame();
				Assert.Equal("BuyStance", Assert.Single(PlayerInfo.Instance.m_OfflinePackets).m_url);
				// Restarted on the same port, because the game's base URL still holds it.
				play.Server.Start(new Uri(play.Server.Url).Port);
				Application.LoadLevel("GameScene01_test1");
				play.Host.Frame();
				Assert.True(play.Host.WaitUntil(() => lobbyLoaded() && PlayerInfo.Instance.m_OfflinePackets.Count == 0, Budget));
			}
		}
	}
}
