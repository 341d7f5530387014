using UnityEngine;
using System;
using System.Collections.Generic;

// Base of the item store screens: which kind of item the screen is showing.
public class UI_ShopItem : MonoBehaviour
{
	public enum eSelectType
	{
		Mystique,
		Artifact,
		Advanced,
	}

	public eSelectType m_SelectType;

	// Buys an item of the table with money once the player confirms; offline the item is added here. `infos` gives the inventory it goes to.
	public static void BuyWithMoney(string index, Action<string, PlayerInfo.OnResult> request, Func<List<PlayerInfo.ItemUserInfo>> infos, Action onBought)
	{
		int price = GameInfo.m_ItemTable[index].price;

		if( PlayerInfo.Instance.m_Money < price )
		{
			UIManager.Instance.Open_GoldShop(GameInfo.PriceType.Money);
			return;
		}

		UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get("BuyConfirm"), (bOk) => {
			if( !bOk )
				return;

			request(index, (p, success) => {
				if( success )
				{
					if( !PlayerInfo.Instance.IsOnLine )
					{
						PlayerInfo.Instance.PayMoney(price);
						infos().Add(PlayerInfo.Instance.NewItem(index));
						ItemManager.CreateInven();
					}

					SoundManager.Instance.SoundPlay("Money_Get");
					UIManager.Instance.OpenCompletePopUp(Locale.Get("BuyOk"), true);
					onBought();
				}
				else
					UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			});
		});
	}
}
