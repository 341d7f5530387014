using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InventoryTests
	{
		[Fact]
		public void StanceStoreRedrawsAfterAPurchaseAndEquips()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				play.Host.Run("call UI_OPMainLobby_Character.OnClickStance");
				play.Host.Run("call UI_FistStore.OnClickNext");
				play.Host.Run("call UI_FistStore.OnClickBuy");
				play.Host.Run("call UI_Popup.OnClickOk");
				UISlot[] cells = UI_FistStore.Instance.m_Grid.GetComponentsInChildren<UISlot>();
				Assert.Equal(11, cells.Length);
				Assert.Equal("Mantis Stance", cells[1].m_LableName.text);
				Assert.False(cells[1].m_LockObj.activeSelf);
				Assert.True(cells[2].m_LockObj.activeSelf);

				play.Host.Run("call UI_FistStore.OnClickEquip");
				Assert.Equal("2", PlayerInfo.Instance.m_EquipedStance);
				Assert.True(UI_FistStore.Instance.m_EquipMark.activeSelf);
				Assert.Equal(Locale.Get("EquipOK"), UIManager.PopupDialog.textLabel.text);
			}
		}
	}
}
