using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using Xunit;

namespace Game.Tests
{
	public class PriceTests
	{
		// The account on the server stand-in (its state, as earned elsewhere in the game).
		static GameServer.User Account(Play play)
		{
			// Reads the server's private user list by reflection; if m_Users is renamed, GetField
			// returns null and every test here fails with a null reference.
			var users = (List<GameServer.User>)typeof(GameServer.Server).GetField("m_Users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(play.Server);
			// Single throws unless exactly one account carries the logged-in id, so call this only
			// after join and login are done.
			return users.Single(u => u.id == PlayerInfo.Instance.m_PlayerID);
		}

		[Fact]
		public void TheLotteryGivesItsPrizeAndAnItemPrizeIsOwned()
		{
			using (Play play = new Play().Joined("lottery@test"))
			{
				Account(play).lotteryPoint = 3000;	// present points, as the stages' grade rewards pay them
				play.Host.Run("call UI_OPMainLobby_Character.SendCheckCountInfo");
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_lotteryPoint == 3000, 60f));
				GameHost.Find("PresentBtn").GetComponent<OpenUI>().OnClick();	// the lobby's present button (a new user starts in the tutorial's game)
				Assert.True(UIManager.Instance.m_UIPresent.activeSelf);
				play.Host.Run("call UI_Present.OpenPreasentDraw");
				play.Host.Run("call UI_Popup.OnClickOk");
				UI_Present_Draw draw = UI_Present.Instance.m_PreasentDraw.GetComponent<UI_Present_Draw>();
				// Draws until one records a prize index; each draw costs 100 points, so 30 draws
				// use up the 3000 seeded above (3000 - 30 × 100 = 0).
				for (int i = 0; i < 30 && UI_Present.Instance.m_iPreasentIndex == 0; i++)
				{
					int points = PlayerInfo.Instance.m_lotteryPoint;
					play.Host.Run("call UI_Present_Draw.OpenPreasentDraw1");
					Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_lotteryPoint == points - 100, 60f));
					Assert.True(draw.m_Item1.m_Result.activeSelf);
					// The drawn item's type, mapped through the atlas manager, must match the
					// prize type the present screen kept.
					Assert.Equal(UI_Present.Instance.m_iPreasentType, UIAtlasManager.Instance.GetTypeNum(draw.m_Item1.m_Item.type));
				}
				string index = UI_Present.Instance.m_iPreasentIndex.ToString();
				GameServer.User account = Account(play);
				Assert.Contains(account.characters.Concat(account.skills).Concat(account.treasures), e => e.o == index);
				Assert.Equal(Locale.Get(GameInfo.m_ItemTable[index].name), draw.m_Item1.m_ItemAmount.text);
			}
		}

		[Fact]
		public void APackageGivesItsContents()
		{
			using (Play play = new Play().Joined("package@test"))
			{
				long money = PlayerInfo.Instance.m_Money, cash = PlayerInfo.Instance.m_Cash;
				play.Host.Run("call UIManager.OpenCashShop_Package");
				play.Host.Run("call UICashShopUnit[2].OnClick");	// "Money 5000,Stamina 5,Booster4 3" for 100 cash
				play.Host.Run("call UICashPackagePopup.OnClickBuy");
				// Waits for any change in cash, then checks the exact amounts, so a wrong charge
				// fails with its values instead of timing out.
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Cash != cash, 60f));
				Assert.Equal(cash - 100, PlayerInfo.Instance.m_Cash);
				Assert.Equal(money + 5000, PlayerInfo.Instance.m_Money);
				Assert.Equal(3, Account(play).boosters[4]);
			}
		}

		[Fact]
		public void AStanceCostsItsItemTablePrice()
		{
			using (Play play = new Play().Joined("stance@test"))
			{
				// With the client balance zeroed first, the wait below proves the 10000 came from
				// the server's account.
				PlayerInfo.Instance.m_Money = 0;
				Account(play).money = 10000;
				play.Host.Run("call UI_OPMainLobby_Character.SendCheckCountInfo");
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Money == 10000, 60f));
				play.Host.Run("call UI_OPMainLobby_Character.OnClickStance");
				play.Host.Run("call UI_FistStore.OnClickNext");	// Mantis, 1000 in Item.csv
				play.Host.Run("call UI_FistStore.OnClickBuy");
				play.Host.Run("call UI_Popup.OnClickOk");
				Assert.True(play.Host.WaitUntil(() => ItemManager.m_Stances.ContainsKey("2"), 60f));
				Assert.Equal(10000 - GameInfo.m_ItemTable["2"].price, PlayerInfo.Instance.m_Money);
				Assert.Equal(1000, GameInfo.m_ItemTable["2"].price);
			}
		}
	}
}
