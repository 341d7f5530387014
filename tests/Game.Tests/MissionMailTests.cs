using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Missions, achievements and mail, through the lobby's UI and against another account on the
	/// same server.
	/// </summary>
	public class MissionMailTests
	{
		const float Budget = 120f;	// frames run faster than real time; HTTP round trips do not

		// From the boot scene through the join screen into the lobby, as a player would.
		static Play Joined(Play play, string email)
		{
			// A second of frames runs before typing into the join fields.
			play.Host.Start();
			play.Host.Wait(1f);
			play.Host.Run("type m_JoinID " + email);
			play.Host.Run("type m_JoinPW pw1234");
			play.Host.Run("type m_JoinConfirmPW pw1234");
			play.Host.Run("call UILogin.Join");
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, Budget));
			return play;
		}

		// Another player's device: a request straight to the server.
		static JsonElement Post(Play play, string command, object body)
		{
			using (HttpClient http = new HttpClient())
			{
				// This blocks on the answer; the body is the object serialized as UTF-8 JSON.
				string answer = http.PostAsync(play.Server.Url + command, new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result;
				return JsonDocument.Parse(answer).RootElement;
			}
		}

		/// <summary>
		/// Waits for the callback's packet. A callback given a null packet counts as no answer and
		/// fails the wait.
		/// </summary>
		static HttpNetwork.Packet Ask(Play play, System.Action<PlayerInfo.OnResult> call)
		{
			HttpNetwork.Packet answer = null;
			call((p, ok) => answer = p);
			Assert.True(play.Host.WaitUntil(() => answer != null, Budget), "no answer");
			return answer;
		}

		// The tutorial stage a new player is put into, with one enemy killed.
		static void KillOneInStage(Play play)
		{
			GameManager gm = null;
			Assert.True(play.Host.WaitUntil(() => (gm = GameManager.Instance) != null && gm.m_IsGameStart, Budget), "the stage did not start");
			play.Host.Run("call TutorialUICustom.NextStep");
			play.Host.Run("call TutorialUICustom.SkipInGameStage");
			// At most 40 taps, stopping at the first kill.
			for (int i = 0; i < 40 && gm.KillCount == 0; i++)
			{
				// Waits for an enemy, exactly one side lit and the hero idle. The result is not
				// checked: a wait that runs out still taps, and the loop's bound and the assertion
				// below catch a stall.
				play.Host.WaitUntil(() => StreamManager.Instance.GetEnemyList().Count > 0 && gm.IsBlueOn != gm.IsRedOn && gm.m_Hero.m_Action == Character.eAction.Idle, 8f);
				// The tap goes to the lit side.
				play.Host.Run(gm.IsBlueOn ? "tap left" : "tap right");
				play.Host.Wait(0.3f);
			}
			Assert.True(gm.KillCount > 0, "no kill");
		}

		[Fact]
		public void DailyMissionProgressesFromPlayAndItsRewardIsClaimed()
		{
			using (Play play = Joined(new Play(), "mission@test"))
			{
				// the lobby: the stage clears the game reports reach the Clear mission (step 3 in the table), with the notice
				for (int i = 0; i < 3; i++)
					MissionManager.Instance.CheckOutGameMission(MissionManager.eMissionType2.Clear);
				Assert.Equal("Clear 3", UI_Mission_Notice.Instance.m_Text.text);
				Assert.Equal("Mission_Icon", UI_Mission_Notice.Instance.m_Icon.spriteName);
				play.Host.Run("click MissionButton");
				play.Host.Run("click m_MissionToggle");
				// The Clear mission's table reward is 500 money.
				long money = PlayerInfo.Instance.m_Money;
				play.Host.Run("call UI_MissionInfo.OnClickReward");	// finished missions are listed first
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Money == money + 500, Budget), "the table's reward was not paid");
				// A claimed mission is marked with isClear 1.
				Assert.Equal(1, MissionManager.Instance.m_MissionList.Find(m => m.m_Type == MissionManager.eMissionType2.Clear).m_Info.isClear);

				// the new player's first stage: a kill counts toward the Enemy mission
				MissionManager.Mission enemy = MissionManager.Instance.m_MissionList.Find(m => m.m_Type == MissionManager.eMissionType2.Enemy);
				KillOneInStage(play);
				Assert.True(enemy.m_iCount > 0);
				// The count is also saved in PlayerInfo under the mission's id.
				Assert.Equal(enemy.m_iCount, PlayerInfo.Instance.m_MissionInfos[enemy.m_Info.missionID]);
			}
		}

		// Joined by a player past the tutorial: the lobby, with no stage running.
		static Play InLobby(string email)
		{
			// Join sends the join without waiting for the lobby.
			Play play = new Play().Join(email);
			Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_bIsLogined, Budget));
			// Set after the login and before the lobby loads, so the lobby opens with no tutorial
			// stage running.
			PlayerInfo.Instance.m_TutorialState = 5;
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, Budget));
			return play;
		}

		[Fact]
		public void TriesFromPlayReachTheDailyMissionWhoseClaimPaysItsReward()
		{
			using (Play play = InLobby("tries@test"))
			{
				for (int i = 0; i < 5; i++)	// five stages started from the lobby and left from the pause panel
				{
					play.Host.Run("call UIManager.OpenShop False 0");
					play.Host.Run("call UIManager.StageStart");
					Assert.True(play.Host.WaitUntil(() => GameManager.Instance.m_IsGameStart, Budget), "the stage did not start");
					// Escape opens the pause panel, and Quit_Game goes back to the lobby.
					play.Host.Run("esc");
					play.Host.Run("call UIManager.Quit_Game");
					Assert.True(play.Host.WaitUntil(() => UIManager.Instance.m_Lobby.activeSelf, Budget), "not back in the lobby");
				}
				// The notice shows the Try mission at 5.
				Assert.Contains("m_Text: Try 5", play.Host.Labels());
				play.Host.Run("click MissionButton");
				play.Host.Run("click m_MissionToggle");
				Assert.Contains("m_LabelProgress: 5/5", play.Host.Labels());
				int stamina = PlayerInfo.Instance.m_Stamina;
				play.Host.Run("call UI_MissionInfo.OnClickReward");	// the reached mission is listed first
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Stamina == stamina + 1, Budget), "the table's reward was not paid");	// Achievement.csv 103: Stamina 1
			}
		}

		[Fact]
		public void AReachedAchievementIsClaimedFromItsRowForItsCash()
		{
			using (Play play = InLobby("achieve@test"))
			{
				AchieveManager.Reset();	// no send of an earlier run in this process still awaited
				AchieveManager.SetAchievementStep(AchieveManager.eType.Mystique, 3);	// ach_mystique: three mystiques owned, Cash 10
				Assert.Equal("Mystique 3", UI_Mission_Notice.Instance.m_Text.text);
				Assert.Equal("Achieve_Icon", UI_Mission_Notice.Instance.m_Icon.spriteName);
				object[] row = { new { index = 11, type = "Mystique" } };
				// Polled, because the step is sent in the background. Row index 11 asks for the
				// Mystique achievement's progress.
				Assert.True(play.Host.WaitUntil(() => Post(play, "Achievement", new { userID = PlayerInfo.Instance.m_PlayerID, table = row })
					.GetProperty("achievements")[0].GetProperty("p").GetInt32() == 3, Budget), "the progress did not reach the server");
				play.Host.Run("click MissionButton");
				play.Host.Run("click m_ToggleAchieve");
				long cash = PlayerInfo.Instance.m_Cash;
				play.Host.Run("call UI_MissionInfo.OnClickReward");	// reached achievements are listed first
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Cash == cash + 10, Budget), "the table's reward was not paid");
				// Half a second for the cash label to follow the new amount.
				play.Host.Wait(0.5f);
				Assert.Contains("m_CashLabel: " + (cash + 10), play.Host.Labels());
			}
		}

		// A friend (another device) sends gifts to the joined player; returns the player's id.
		static int GiftsFromAFriend(Play play, int count)
		{
			int me = PlayerInfo.Instance.m_PlayerID;
			Assert.True(play.Host.WaitUntil(() => GameManager.Instance != null && GameManager.Instance.m_IsGameStart, Budget));	// the first stage takes its stamina
			// Each Play has a server of its own, so the same email can join in every test.
			int friend = Post(play, "Join", new { email = "friend@test", password = "pw" }).GetProperty("userID").GetInt32();
			Post(play, "FriendRequest", new { userID = friend, friendID = me });
			// The player admits the request from the game's side; 0 is no error.
			Assert.Equal(0, Ask(play, cb => PlayerInfo.Instance.FriendRequestAdmit(friend, cb)).ERROR);
			for (int i = 0; i < count; i++)
				Post(play, "FriendGift", new { userID = friend, friendID = me });
			return me;
		}

		static CustomNetwork.MessageInfo[] Mailbox(Play play)
		{
			// Fails when the answer is any other packet type.
			return Assert.IsType<CustomNetwork.MESSAGELISTRECEIVE>(Ask(play, PlayerInfo.Instance.MessageList)).messages;
		}

		[Fact]
		public void FriendsGiftArrivesAsMailAndIsReceived()
		{
			using (Play play = Joined(new Play(), "mail@test"))
			{
				GiftsFromAFriend(play, 1);
				CustomNetwork.MessageInfo gift = Assert.Single(Mailbox(play));
				int stamina = PlayerInfo.Instance.m_Stamina;

				// An id one past the gift's names no mail: the answer is -401, and nothing is
				// received.
				Assert.Equal(-401, Ask(play, cb => PlayerInfo.Instance.MessageReceive(gift.id + 1, cb)).ERROR);
				Assert.Equal(0, Ask(play, cb => PlayerInfo.Instance.MessageReceive(gift.id, cb)).ERROR);
				Assert.Equal(stamina + gift.amount, PlayerInfo.Instance.m_Stamina);
				Assert.Empty(Mailbox(play));
			}
		}

		[Fact]
		public void ReceivingAllTakesEveryGift()
		{
			using (Play play = Joined(new Play(), "mailall@test"))
			{
				GiftsFromAFriend(play, 2);
				int stamina = PlayerInfo.Instance.m_Stamina;
				Assert.Equal(0, Ask(play, PlayerInfo.Instance.MessageReceiveAll).ERROR);
				Assert.Equal(stamina + 2, PlayerInfo.Instance.m_Stamina);
				Assert.Empty(Mailbox(play));
			}
		}

		// The lobby's new-mail mark after the saved account logs in again on the next start.
		static bool MailMarkAtNextStart(Play play)
		{
			// Static state goes back to its start values while the prefs file keeps the account,
			// so the boot logs the saved account in again.
			play.NextStart();
			play.Host.Start();
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad && PlayerInfo.Instance.m_bIsLogined, Budget), "no login");
			play.Host.Wait(0.1f);
			// First throws when no UI_MailCheck exists.
			return Engine.Objects.Select(go => go.GetComponent<UI_MailCheck>()).First(c => c != null).m_NewSprite.enabled;
		}

		[Fact]
		public void TheMailMarkLightsForMailWaitingAtLoginAndNotOnceItIsReceived()
		{
			using (Play play = Joined(new Play(), "mark@test"))
			{
				GiftsFromAFriend(play, 1);
				Assert.True(MailMarkAtNextStart(play));
				Assert.Equal(0, Ask(play, PlayerInfo.Instance.MessageReceiveAll).ERROR);
				Assert.False(MailMarkAtNextStart(play));
			}
		}

		[Fact]
		public void OfflineStageReachesTheAccountJoinedOnTheNextStart()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				GameManager gm = null;
				Assert.True(play.Host.WaitUntil(() => (gm = GameManager.Instance) != null && gm.m_IsGameStart, 10f), "the stage did not start");
				play.Host.Run("call TutorialUICustom.NextStep");
				play.Host.Run("call TutorialUICustom.SkipInGameStage");
				gm.m_Hero.Life = 0.01f;	// a lost stage 1 pays half its rewards
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Money > 1000 && !gm.m_IsGameStart, 20f), "the offline stage paid nothing");
				long money = PlayerInfo.Instance.m_Money;
				int exp = PlayerInfo.Instance.m_Exp;

				// The prefs file survives NextStart, so the offline stage's gains are still held
				// when the join sends them.
				play.NextStart();
				Joined(play, "offline@test");
				Assert.True(PlayerInfo.Instance.IsOnLine);
				Assert.Equal(money + GameInfo.m_AttendTable[0].value, PlayerInfo.Instance.m_Money);	// with the first day's attendance
				// The join adds the first day's attendance to money and leaves experience
				// unchanged.
				Assert.Equal(exp, PlayerInfo.Instance.m_Exp);
			}
		}
	}
}
