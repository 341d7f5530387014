/*
 * Drives the friend and ranking screens against a live test server. Helpers post commands straight
 * to the server as other players would: join, nickname, a played game with a score, and a friend
 * request. The game's host then runs UI commands, and the tests wait on PlayerInfo or UI state
 * before reading rows of nickname and score labels. Each test owns one Play, disposed when it
 * ends.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
	public class FriendTests
	{
		// Another player, straight on the server: what their own game would send.
		static JsonElement Send(Play play, string command, string json)
		{
			// Posts the JSON to the server's URL plus the command name and blocks on the reply;
			// Clone gives a root element that does not depend on the parsed document.
			using (HttpClient http = new HttpClient())
				return JsonDocument.Parse(http.PostAsync(play.Server.Url + command, new StringContent(json, Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result).RootElement.Clone();
		}

		static int OtherPlayer(Play play, string nickname, int score = 0)
		{
			// A whole other player is made here: it joins, takes the nickname, starts stage 0 and
			// posts a result with the given score, so the ranking tests have scores to order.
			int id = Send(play, "Join", "{\"email\":\"" + nickname + "@test\",\"password\":\"pw\"}").GetProperty("userID").GetInt32();
			Send(play, "ChangeNickname", "{\"userID\":" + id + ",\"nickname\":\"" + nickname + "\"}");
			int playCode = Send(play, "GameStart", "{\"userID\":" + id + ",\"stageID\":0}").GetProperty("playCode").GetInt32();
			Send(play, "GameResult", "{\"userID\":" + id + ",\"playCode\":" + playCode + ",\"score\":" + score + "}");
			return id;
		}

		// Joins, then opens the friend screen with a friend request from bob waiting.
		static Play WithRequestFromBob()
		{
			Play play = new Play();
			int bob = OtherPlayer(play, "bob");
			play.Joined("friend@test");
			Send(play, "FriendRequest", "{\"userID\":" + bob + ",\"friendID\":" + PlayerInfo.Instance.m_PlayerID + "}");
			play.Host.Run("call UIFriend.OpenForce Friends");
			// The request list comes from the server, so the test waits up to 60 s until bob's one
			// request has arrived.
			Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_FriendRequestInfos.Count == 1, 60f));
			return play;
		}

		static string[] Rows(DListViewController list)
		{
			// One string per row, the nickname and score labels joined by a space, so a row with
			// no name reads " 0".
			return list.m_Grid.GetComponentsInChildren<UIUserInfoPanel>().Select(r => r.m_LabelNickName.text + " " + r.m_LabelScore.text).ToArray();
		}

		[Fact]
		public void TheTabsSwitchTheFriendList()
		{
			using (Play play = WithRequestFromBob())
			{
				UIFriend friends = UIManager.Instance.m_Lobby_Friend.GetComponent<UIFriend>();
				Assert.Empty(Rows(friends));
				play.Host.Run("click m_ToggleWait");
				// Only the waiting tab lists bob; the friend tab is empty before and after, since
				// nothing has been accepted yet.
				Assert.Equal(new[] { "bob 0" }, Rows(friends));
				play.Host.Run("click m_ToggleFriend");
				Assert.Empty(Rows(friends));
			}
		}

		[Fact]
		public void AFriendsRowOpensTheirProfile()
		{
			using (Play play = WithRequestFromBob())
			{
				play.Host.Run("click m_ToggleWait");
				play.Host.Run("call UIFriendButtonControl[1].OnClickRequestAdmit");
				// Admitting goes through the server, so the test waits until bob is counted as a
				// friend before switching tabs.
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_FriendInfos.Count == 1, 60f));
				play.Host.Run("click m_ToggleFriend");
				play.Host.Run("call UIFriendSelectBtnControl[1].OnClickUserInfo");
				Assert.True(play.Host.WaitUntil(() => UIManager.PopupUserInfo.gameObject.activeSelf, 60f));
				Assert.Equal("bob", UIManager.PopupUserInfo.m_LableName.text);
			}
		}

		[Fact]
		public void TheLeaderboardListsThePlayersByScore()
		{
			using (Play play = new Play())
			{
				OtherPlayer(play, "carol", 5000);
				OtherPlayer(play, "bob", 8000);
				play.Joined("friend@test");
				UI_TotalRank rank = UIManager.Instance.m_TotalRank;
				Assert.True(play.Host.WaitUntil(() => rank.m_RankInfos[0].m_InfoGo.activeSelf, 60f));
				play.Host.Run("call UI_RankInfo.OnClickUI");
				// Rows are ordered by score, 8000 before 5000, with the joined player, who has no
				// nickname, last at 0; scores show with a thousands separator.
				Assert.Equal(new[] { "bob 8,000", "carol 5,000", " 0" }, Rows(rank.m_RankList));
			}
		}

		[Fact]
		public void TheSurvivalStoreShowsTheRewardOfThePlayersPlace()
		{
			using (Play play = new Play())
			{
				OtherPlayer(play, "bob", 8000);
				play.Joined("friend@test");
				play.Host.Run("call UIManager.SetStoreType_Survival");
				UIRankResult result = StoreItem.Instance.m_UIRanking.m_RankResult;
				Assert.True(play.Host.WaitUntil(() => result.gameObject.activeInHierarchy, 60f));
				// Bob's 8000 puts the joined player second in the Bronze league.
				Assert.Equal("Bronze League #2", result.m_LabelOrder.text);
				Assert.Equal("30", result.m_LabelValue.text); // RankReward.csv: Bronze, second place, Cash 30
			}
		}
	}
}
