/*
 * These tests drive the shop screens inside a Play session, which each using block disposes at the
 * end. They check the player's cash, money, item levels and counts, and the popup dialog after
 * each action. CashUnit opens the cash shop and finds a product's unit for the two purchase tests.
 * Only the paid test sets BillingStore.Paid before clicking.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		static UICashShopUnit CashUnit(string productID)
		{
			UIManager.Instance.OpenCashShop_Cash();
			// Inactive children are searched too, and units with no m_Info are skipped; First
			// throws if no unit carries that productID.
			return UIManager.Instance.m_CashStore.m_Grid.GetComponentsInChildren<UICashShopUnit>(true).First(u => u.m_Info != null && u.m_Info.productID == productID);
		}

		[Fact]
		public void UnpaidCashPurchaseGrantsNothingAndShowsTheFailure()
		{
			using (Play play = new Play().Joined("shop@test"))
			{
				Assert.True(PlayerInfo.Instance.IsOnLine);
				UICashShopUnit unit = CashUnit("tier2");
				long cash = PlayerInfo.Instance.m_Cash;
				int count = unit.m_Info.count;
				unit.OnClick();
				// A fixed wait is used, since no change is expected that could be waited for.
				play.Host.Wait(1f);
				Assert.Equal(cash, PlayerInfo.Instance.m_Cash);
				Assert.Equal(count, unit.m_Info.count);
				Assert.True(UIManager.PopupDialog.gameObject.activeSelf);
				Assert.Equal("Payment was not completed.", UIManager.PopupDialog.textLabel.text);
			}
		}

		[Fact]
		public void PaidCashPurchaseIsGrantedByTheServer()
		{
			using (Play play = new Play().Joined("shop@test"))
			{
				BillingStore.Paid = true;
				UICashShopUnit unit = CashUnit("tier2");
				long cash = PlayerInfo.Instance.m_Cash;
				int count = unit.m_Info.count;
				unit.OnClick();
				// Waits up to 60 seconds for any change in cash; the next line then checks the
				// exact grant of 600 for tier2.
				Assert.True(play.Host.WaitUntil(() => PlayerInfo.Instance.m_Cash != cash, 60f));
				Assert.Equal(cash + 600, PlayerInfo.Instance.m_Cash);
				Assert.Equal(count + 1, unit.m_Info.count);
				Assert.Equal(Locale.Get("BuyOk"), UIManager.PopupDialog.textLabel.text);
			}
		}

		[Fact]
		public void EnchantingAnOwnedMystiqueRaisesItsLevelAndPaysItsPrice()
		{
			// a guest plays offline, where enchanting is refused ("Offline"): the server enchants
			using (Play play = new Play().Joined("shop@test"))
			{
				UIManager.Instance.UISet_MystiqueStore();
				Item item = ItemManager.GetItem(PlayerInfo.Instance.m_MystiqueInfos[0].id);
				int level = item.m_UserInfo.level;
				long money = PlayerInfo.Instance.m_Money;
				UIManager.PopupItemInfo.ShowItem(item, true);
				UIManager.PopupItemInfo.OnClickEnchant();
				UI_ShopItem_Enchant enchant = UI_SkillStore.Instance.m_Enchant;
				// The price is read back from the label, so int.Parse throws unless the label
				// holds a plain integer.
				int price = int.Parse(enchant.m_LabelPrice.text);
				enchant.OnClickEnchant();
				// Accepts the dialog before waiting for the server to raise the level.
				UIManager.PopupDialog.OnClickOk();
				Assert.True(play.Host.WaitUntil(() => ItemManager.GetItem(item.m_UserInfo.id).m_UserInfo.level > level, 60f));
				Assert.Equal(level + 1, ItemManager.GetItem(item.m_UserInfo.id).m_UserInfo.level);
				Assert.Equal(money - price, PlayerInfo.Instance.m_Money);
			}
		}

		[Fact]
		public void MystiqueStoreFillsItsSlotsFromTheEquippedItems()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				Item item = ItemManager.GetItem(PlayerInfo.Instance.m_MystiqueInfos[0].id);
				bool done = false;
				// The callback stores ok, so a failed equip leaves done false and the wait times
				// out.
				PlayerInfo.Instance.EquipMyticqe(item.m_UserInfo.id, 1, (p, ok) => done = ok);
				Assert.True(play.Host.WaitUntil(() => done, 60f));
				UIManager.Instance.UISet_MystiqueStore();
				Assert.Equal(item.m_Info.icon, UI_SkillStore.Instance.m_Slots[0].m_SpriteIcon.spriteName);
				// The test equips one item into slot 1; the second slot's icon is expected to stay
				// empty.
				Assert.Equal(string.Empty, UI_SkillStore.Instance.m_Slots[1].m_SpriteIcon.spriteName);
			}
		}
	}
}
