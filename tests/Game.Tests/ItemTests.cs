/*
 * Checks items, equipment, boosters and achievements through the game's own managers rather than
 * clicks. An artifact's skills, enchant price and levels come from the tables. An artifact is
 * equipped into a slot and then swapped. A booster picked before a game is applied and spent. A
 * kill is counted into an achievement step. The first test only loads the tables; the others run
 * as a guest in the lobby.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ItemTests
	{
		[Fact]
		public void ItemSkillsAndEnchantPriceComeFromTablesAndLevelUpStopsAtFullEnchant()
		{
			using (Play play = new Play())
			{
				Config.Load();
				GameInfo.Load();
				PlayerInfo.ItemUserInfo info = PlayerInfo.Instance.NewItem("204");	// abilities 204/205, price 800
				ItemManager.AddItem(info);
				Item item = ItemManager.GetItem(info.id);

				Assert.Equal(new[] { "204", "205" }, item.m_AbilityList.Select(s => s.Info.index));
				// The Point skill starts at 15 and the enchant price at 800.
				Assert.Equal(15f, item.GetSkillValue("Point"));
				Assert.Equal(800, item.EnchantPrice);

				// One level up doubles the price to 1600 and adds 2 to Point, giving 17.
				item.LevelUp();
				Assert.Equal(1600, item.EnchantPrice);
				Assert.Equal(17f, item.GetSkillValue("Point"));	// enchantValue 2 a level

				// Ten more level ups go past the limit; the item reports full enchant and the
				// stored level stops at 8.
				for (int i = 0; i < 10; ++i)
					item.LevelUp();
				Assert.True(item.IsFullEnchant);
				Assert.Equal(8, PlayerInfo.Instance.m_ArtifactInfos.Single(a => a.id == info.id).level);
			}
		}

		[Fact]
		public void EquippingAnArtifactIntoASlotShowsInPlayerInfoAndReplacingRemovesIt()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				PlayerInfo p = PlayerInfo.Instance;
				PlayerInfo.ItemUserInfo a = p.NewItem("202"), b = p.NewItem("203");
				ItemManager.AddItem(a);
				ItemManager.AddItem(b);
				// The flag is set by each equip callback and reset between the two calls, so each
				// wait sees its own answer.
				bool done = false;

				p.EquipArtifact(a.id, 1, (pk, ok) => done = ok);	// as UIItemInfo.OnClickEquip: slot index + 1
				Assert.True(play.Host.WaitUntil(() => done, 5f));
				Assert.Contains(a.id, p.m_EquipedArtifacts);
				// The artifact's place in the equipped list matches slot 0's place in the parallel
				// slot list, so slot 1 in the call is slot 0 in the lists.
				Assert.Equal(p.m_EquipedArtifacts.IndexOf(a.id), p.m_EquipedArtifactsSlot.IndexOf(0));
				Assert.True(p.IsEquipedItem(ItemManager.GetItem(a.id)));

				done = false;
				p.EquipArtifact(b.id, 1, (pk, ok) => done = ok);	// the same slot: the first one comes off
				Assert.True(play.Host.WaitUntil(() => done, 5f));
				Assert.DoesNotContain(a.id, p.m_EquipedArtifacts);
				Assert.Contains(b.id, p.m_EquipedArtifacts);

				// UnequipItem takes the slot index 0 directly and takes effect at once, with no
				// wait.
				p.UnequipItem(eItemType.Artifact, 0);
				Assert.DoesNotContain(b.id, p.m_EquipedArtifacts);
			}
		}

		[Fact]
		public void BoosterChosenBeforeAGameIsAppliedByCheckStartItemAndSpent()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				StoreItemManager store = StoreItemManager.Instance;
				// A first check with no booster gives the base life to compare against.
				store.CheckStartItem();
				PlayerInfo.Instance.CalculateCharacterStat();
				float life = PlayerInfo.Instance.m_Stat.m_fLife;

				// One HP Up booster goes into the inventory; the next check uses it and sets the
				// HP Up flag.
				PlayerInfo.Instance.AddBoosterItem((int)StoreItemManager.eItemType.HPUp, 1);
				store.CheckStartItem();
				PlayerInfo.Instance.CalculateCharacterStat();
				Assert.True(store.m_bHpUpItemUse);
				Assert.Equal(new[] { 1 }, store.GetUseItemList());
				Assert.Equal(life + 2f, PlayerInfo.Instance.m_Stat.m_fLife);	// SuvivalItem row 1 value
				// Using the booster spends it, leaving an amount of 0.
				Assert.Equal(0, PlayerInfo.Instance.m_BoosterItemInventory.Single(b => b.instantItemID == 1).amount);

				store.CheckStartItem();	// the next game: nothing left
				Assert.False(store.m_bHpUpItemUse);
				Assert.Empty(store.GetUseItemList());
			}
		}

		[Fact]
		public void KillCountedByAchieveManagerCompletesTheMatchingAchievementStep()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				// Earlier counts are cleared first, since AchieveManager's counts are kept on the
				// class.
				AchieveManager.Reset();
				AchieveManager.SetAchievementStep(AchieveManager.eType.KillColour, 49);	// ach_killcolour: step 50
				GameObject mark = UIManager.Instance.m_Mission.m_AchieveNewMark;
				// No step is complete yet, so the mark stays off.
				MissionManager.Instance.SetMissionSuccessMark();
				Assert.False(mark.activeSelf);

				Enemy enemy = new GameObject("Enemy").AddComponent<Enemy>();
				enemy.EnemyType = Enemy.eEnemyType.Colour;
				// A Colour enemy raises KillColour by one, bringing the step to 50. KillBrawler
				// stays at 0 and writes no entry.
				AchieveManager.AddKillCount(enemy);
				// at the game's end, as PlayerInfo.ProcessGameResult
				AchieveManager.AddAchievementStep(AchieveManager.eType.KillColour, AchieveManager.KillColour);
				AchieveManager.AddAchievementStep(AchieveManager.eType.KillBrawler, AchieveManager.KillBrawler);

				Assert.Equal(50, PlayerInfo.Instance.m_AchievementInfos["KillColour"]);
				Assert.False(PlayerInfo.Instance.m_AchievementInfos.ContainsKey("KillBrawler"));
				Assert.True(mark.activeSelf);
			}
		}
	}
}
