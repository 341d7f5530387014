/*
 * Checks the shipped data and the save path. Loading config and game info gives stages, hard
 * stages and item skills. A saved player info reloads over fields changed after the save, except
 * those left out of it. The encryption helper turns a number into a different string and back.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	public class DataTests
	{
		[Fact]
		public void ShippedDataGivesStagesAndItemsWithSkills()
		{
			using (new Play())
			{
				Config.Load();
				GameInfo.Load();
				// Stage 4 is a speed round paying 600, with grade reward counts 1, 3 and 5.
				StageInfo stage = Config.m_Stages.Find(s => s.index == 4);
				Assert.Equal(GameMode.eMode.SpeedRound, (GameMode.eMode)System.Enum.Parse(typeof(GameMode.eMode), stage.gameMode));
				Assert.Equal(600, stage.rewardValue1);
				Assert.Equal(new int[] { 1, 3, 5 }, stage.GradeRewardCount);
				Assert.NotEmpty(Config.m_HardStages);
				Item item = new Item(new PlayerInfo.ItemUserInfo(eItemType.Mystique, "104"));
				Assert.Equal(new[] { "104", "105" }, item.m_AbilityList.ConvertAll(s => s.Info.index));
			}
		}

		[Fact]
		public void SavedPlayerInfoLoadsBackWithoutDoNotSerializeFields()
		{
			using (new Play())
			{
				PlayerInfo info = PlayerInfo.Instance;
				ClientDataSave.Account = "save@test";
				info.m_Nickname = "Saver";
				info.m_Money = 1234;
				info.m_ClearedStages_Nomal = new List<PlayerInfo.ClearStageInfo>() { new PlayerInfo.ClearStageInfo(7, 2) };
				info.m_NoticeText = "not saved";
				PlayerInfo.Save();

				info.m_Nickname = "Changed";
				info.m_Money = 0;
				info.m_ClearedStages_Nomal = new List<PlayerInfo.ClearStageInfo>();
				info.m_NoticeText = "kept";
				// SyncPlayerInfo(true) reads the saved state back into the same instance, so the
				// checks below show what the save kept. The three saved values return, while the
				// notice text keeps its changed value.
				PlayerInfo.SyncPlayerInfo(true);

				Assert.Equal("Saver", info.m_Nickname);
				Assert.Equal(1234, info.m_Money);
				Assert.Equal(2, Assert.Single(info.m_ClearedStages_Nomal).failCount);
				Assert.Equal("kept", info.m_NoticeText);
			}
		}

		[Fact]
		public void AesRoundTripsAnEncryptedValue()
		{
			// The encrypted form must differ from the plain digits and still decode to 4321.
			string secret = PlayerInfo.Instance.SetEncryptionValue(4321);
			Assert.NotEqual("4321", secret);
			Assert.Equal(4321, PlayerInfo.Instance.GetEncryptionValue(secret));
		}
	}
}
