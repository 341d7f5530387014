using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	public class PriceTests
	{
		static Play JoinedInLobby(string email)
		{
			Play play = new Play();
			play.Host.Start();
			play.Host.Wait(1f);
			play.Host.Run("type m_JoinID " + email);
			play.Host.Run("type m_JoinPW pw1234");
			play.Host.Run("type m_JoinConfirmPW pw1234");
			play.Host.Run("call UILogin.Join");
			Assert.True(play.Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, 120f));
			return play;
		}

		[Fact]
		public void APackageGivesItsContents()
		{
			using (Play play = JoinedInLobby("package@test"))
			{
				long money = PlayerInfo.Instance.m_Money, cash = PlayerInfo.Instance.m_Cash;
				int stamina = PlayerInfo.Instance.m_Stamina;
				play.Host.Run("call UIManager.OpenCashShop_Package");
				play.Host.Run("call UICashShopUnit[2].OnClick");
				GameHost_Call("UICashPackagePopup.OnClickBuy");
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Cash != cash, 60f));
				Assert.Equal(cash - 100, PlayerInfo.Instance.m_Cash);
			}
		}

		static void GameHost_Call(string target) { Host.GameHost.Call(target); }
	}
}
