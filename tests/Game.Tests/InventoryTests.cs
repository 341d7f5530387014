
/*
 * Exercises the artifact inventory, the stance store and the gacha through the host's command
 * lines, as a guest in the lobby or as a user joined on the test server. Helpers open a store and
 * return what it shows. Tests then click items, confirm popups and wait for the server's answers
 * before checking PlayerInfo, labels and money. The last test calls the server's draw directly
 * with a seeded random to check the item table's rates. The amounts checked come from the shipped
 * tables and the starting money and cash.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InventoryTests
	{
		static UISlot[] ArtifactCells(Play play)
		{
			// The artifact store is opened first, then slot 1's inventory, whose cells are
			// returned.
			play.Host.Run("call UIManager.UISet_ArtifactStore");
			play.Host.Run("call UI_SkillStore.OnClickSlot1");
			return Shown();
		}

		// The artifacts the open inventory shows.
		static UISlot[] Shown()
		{
			// Cells with an empty name label are unfilled, so only the artifacts shown are
			// counted.
			return UIInventoryArtifact.Instance.GetComponentsInChildren<UISlot>().Where(c => c.m_LableName.text != string.Empty).ToArray();
		}

		[Fact]
		public void ArtifactIsShownInTheInventoryAndEquippedAndSwappedThroughItemInfo()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				// Artifact 202 joins the guest's artifact 201, so the inventory lists two cells,
				// 202 first.
				ItemManager.AddItem(PlayerInfo.Instance.NewItem("202"));
				UISlot[] cells = ArtifactCells(play);
				Assert.Equal(new[] { "Artifact 202", "Artifact 201" }, cells.Select(c => c.m_LableName.text));
				// Each cell in turn is opened, equipped into slot 1, and the inventory reopened.
				// Equipping the second artifact replaces the first, so one artifact is equipped at
				// the end.
				foreach (UISlot cell in cells)
				{
					cell.OnClickArtifactInvenSlot();
					Assert.DoesNotContain(play.Host.Labels(), l => l.Contains("~"));	// no raw text key in the item's info (~HP)
					play.Host.Run("call UIItemInfo.OnClickEquip");
					Assert.Equal(Locale.Get("EquipOK"), UIManager.PopupDialog.textLabel.text);
					Assert.Equal(cell.m_LableName.text, UI_SkillStore.Instance.m_Slots[0].m_LableName.text);
					play.Host.Run("call UI_SkillStore.OnClickSlot1");
				}
				Assert.Single(PlayerInfo.Instance.m_EquipedArtifacts);
			}
		}

		[Fact]
		public void ArtifactIsSoldThroughItemInfoAtTheTablesPrice()
		{
			using (Play play = new Play().Joined("sell@test"))
			{
				// The money before the sale is kept, so the check adds only the sale price.
				long money = PlayerInfo.Instance.m_Money;
				ArtifactCells(play).Single().OnClickArtifactInvenSlot();
				play.Host.Run("call UIItemInfo.OnClickSell");
				play.Host.Run("call UI_Popup.OnClickOk");
				// The sale is made on the server; the user's only artifact leaving PlayerInfo
				// marks that its answer has come.
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_ArtifactInfos.Count == 0, 60f));
				Assert.Equal(money + 200, PlayerInfo.Instance.m_Money);	// Item.csv: 201 sells for 200
				// With the one artifact gone, the book count reads 0 of 15.
				Assert.Equal("0/15", UI_SkillStore.Instance.m_PlayerBookCountLable.text);
			}
		}

		[Fact]
		public void AGuestsSaleIsNotMadeOfflineAndTheInventoryShowsOnlyWhatIsOwned()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				ArtifactCells(play).Single().OnClickArtifactInvenSlot();
				play.Host.Run("call UIItemInfo.OnClickSell");
				play.Host.Run("call UI_Popup.OnClickOk");	// offline PlayerInfo.SellArtifact has no way but the server's
				// Nothing is sold: the guest's artifact stays in PlayerInfo.
				Assert.Single(PlayerInfo.Instance.m_ArtifactInfos);
				Assert.Equal(new[] { "Artifact 201" }, Shown().Select(c => c.m_LableName.text));	// the wait message's artifact is not a cell
			}
		}

		// A guest in the lobby opens the stance store, presses the two buttons and confirms the popup.
		static Play InStanceStore(string first, string second)
		{
			Play play = new Play().AsGuestInLobby();
			// The four lines run in this order: open the stance store, the two given buttons, then
			// OK on the popup.
			foreach (string line in new[] { "call UI_OPMainLobby_Character.OnClickStance", first, second, "call UI_Popup.OnClickOk" })
				play.Host.Run(line);
			return play;
		}

		[Fact]
		public void StanceEnchantWithTooLittleMoneyIsRefused()
		{
			// The first enchant, confirmed inside the helper, raises the Tiger stance to level 2;
			// the second costs more than the money left and is refused.
			using (Play play = InStanceStore("call UI_FistStore.OnClickInfo", "call UIItemInfo.OnClickEnchant"))
			{
				Assert.Equal(500, PlayerInfo.Instance.m_Money);	// 1000 less the Tiger's 500 a level
				play.Host.Run("call UIItemInfo.OnClickEnchant");	// 1000 at level 2
				// After the refusal the level stays 2, the money stays 500, and the completion
				// notice shows the lack-of-money text.
				Assert.Equal(2, ItemManager.m_Stances["1"].m_UserInfo.level);
				Assert.Equal(500, PlayerInfo.Instance.m_Money);
				Assert.Equal(Locale.Get("LackOfMoney"), UIManager.Instance.m_Complete.GetComponentInChildren<UILabel>().text);
			}
		}

		[Fact]
		public void StanceStoreRedrawsAfterAPurchaseAndEquips()
		{
			// Next moves to the second stance and Buy buys it. The grid then shows eleven stances,
			// with the bought one unlocked and the one after it still locked.
			using (Play play = InStanceStore("call UI_FistStore.OnClickNext", "call UI_FistStore.OnClickBuy"))
			{
				UISlot[] cells = UI_FistStore.Instance.m_Grid.GetComponentsInChildren<UISlot>();
				Assert.Equal(11, cells.Length);
				Assert.Equal("Mantis Stance", cells[1].m_LableName.text);
				Assert.False(cells[1].m_LockObj.activeSelf);
				Assert.True(cells[2].m_LockObj.activeSelf);

				play.Host.Run("call UI_FistStore.OnClickEquip");
				// Equipping sets the equipped stance to the bought one's index "2" and shows the
				// equip mark.
				Assert.Equal("2", PlayerInfo.Instance.m_EquipedStance);
				Assert.True(UI_FistStore.Instance.m_EquipMark.activeSelf);
				Assert.Equal(Locale.Get("EquipOK"), UIManager.PopupDialog.textLabel.text);
			}
		}

		// The item store's gacha, its advanced draw confirmed; waits for the result.
		static UI_ShopItem_BuyResult AdvancedDraw(Play play)
		{
			// The artifact store and its draw panel are opened, then the rare draw is picked and
			// its popup confirmed. The result panel opens only once the server's answer has come.
			play.Host.Run("call UIManager.UISet_ArtifactStore");
			play.Host.Run("click BtnDraw");
			play.Host.Run("call UI_ShopItem_Buy.RareBuyItem");
			play.Host.Run("call UI_Popup.OnClickOk");
			UI_ShopItem_BuyResult result = UI_ShopItem_Buy.Instance.m_UIBuyResult;
			Assert.True(play.Host.WaitUntil(() => result.gameObject.activeSelf, 60f));
			return result;
		}

		[Fact]
		public void GachaDrawAndItsRetryGiveTheDrawnItemAndTheBookOpens()
		{
			using (Play play = new Play().Joined("gacha@test"))
			{
				UI_ShopItem_BuyResult result = AdvancedDraw(play);
				Assert.Equal(50, PlayerInfo.Instance.m_Cash);	// 100 less the advanced draw's 50
				Assert.Contains(result.m_ItemName.text, new[] { "Physical 102", "Illusion 103", "Magic 104", "Artifact 202", "Artifact 203", "Artifact 204" });

				// Retry draws again from the result panel and is confirmed like the first draw.
				play.Host.Run("click BtnRetry");
				play.Host.Run("call UI_Popup.OnClickOk");
				Assert.True(play.Host.WaitUntil(() => result.gameObject.activeSelf, 60f));
				Assert.Equal(11, PlayerInfo.Instance.m_Cash);	// the retry: (int)(50 * 0.8f) as the game reckons it, 39

				play.Host.Run("call UI_ShopItem_Buy.OpenBookObj");
				Assert.Equal(Locale.Get("ArtifactBookList"), UI_ShopItem_BookList.Instance.m_TitleLable.text);
				// The artifact book lists four artifacts.
				Assert.Equal(4, UI_ShopItem_BookList.Instance.m_Item_Panel.GetComponentsInChildren<UI_ShopItem_SelectAritifact>().Length);
				// a book cell's info fills as it opens: Escape closes it, and the next cell shows its own item
				UI_ShopItem_BookInfo info = UI_ShopItem_BookList.Instance.m_Info_Panel.GetComponent<UI_ShopItem_BookInfo>();
				foreach (int cell in new[] { 1, 2 })
				{
					play.Host.Run("call UI_ShopItem_SelectAritifact[" + cell + "].OnClick");
					// The info panel's name label must be the localized name of the item it holds,
					// which shows it was filled for that cell.
					Assert.Equal(Locale.Get(info.m_ItemInfo.name), info.m_NameLable.text);
					play.Host.Run("esc");
					Assert.False(info.gameObject.activeSelf);
				}
			}
		}

		[Fact]
		public void GachaRetryWithTheResultStillOpenShowsTheNewItem()
		{
			using (Play play = new Play().Joined("retry@test"))
			{
				// the server's draws from here on, seeded: two different items
				typeof(GameServer.Server).GetField("m_Random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(play.Server, new System.Random(1));
				UI_ShopItem_BuyResult result = AdvancedDraw(play);
				string first = result.m_ItemName.text;
				play.Host.Run("call UI_ShopItem_BuyResult.RetryBuy");	// the result stays open
				play.Host.Run("call UI_Popup.OnClickOk");
				UILabel drawn = UI_ShopItem_Buy.Instance.m_RareEffectSlot.m_LableName;
				// The rare effect slot shows the new item first; a change of its name tells that
				// the retry's answer has come.
				Assert.True(play.Host.WaitUntil(() => drawn.text != first, 60f), "the same item drawn again");
				play.Host.Wait(2.5f);	// the result follows the drawn item's box by 2 s
				// After the wait the result panel names the same item as the effect slot.
				Assert.Equal(drawn.text, result.m_ItemName.text);
			}
		}

		[Fact]
		public void GachaDrawsByTheItemTablesRateAndTheAdvancedDrawGivesGradeAOrS()
		{
			// Both draw types share one seeded random, so the thousand draws are the same on each
			// run.
			System.Random random = new System.Random(1);
			// Type 1 draws are the normal ones and type 2 the advanced; the checks below tell them
			// apart by grade and rate.
			string[] normal = Enumerable.Range(0, 500).Select(i => GameServer.Server.Draw(1, random)["index"]).ToArray();
			string[] advanced = Enumerable.Range(0, 500).Select(i => GameServer.Server.Draw(2, random)["index"]).ToArray();
			Assert.DoesNotContain("201", normal);	// gatchaRate 0
			Assert.Contains("101", normal);
			Assert.DoesNotContain("101", advanced);	// grade B
			Assert.True(advanced.Count(i => i == "204") < advanced.Count(i => i == "202"));	// rate 5 against 10
		}
	}
}
