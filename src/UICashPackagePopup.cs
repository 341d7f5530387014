/*
 * Displays a cash package's contents and handles buying it. Set stores the shop entry, and Refrash
 * builds the view from its comma-separated amount and description strings, with one icon and label
 * per entry. OnClickBuy checks the cash price locally, then asks PlayerInfo to buy, and on success
 * refreshes item, stance and artifact data.
 */
using UnityEngine;


public class UICashPackagePopup : MonoBehaviour 
{
	GameInfo.ShopInfo m_Info;
	
	public UILabel m_LabelName;
	public UISprite[] m_SpriteItem;
	public UILabel[] m_LabelItem;
	
	public UIGrid m_GridItem;
	public UIGrid m_GridPlus;
	
	public GameObject[] m_Items;
	public GameObject[] m_Pluss;
	
	public UILabel m_LabelDesc;
	public UILabel m_LabelPrice;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	public void Set(GameInfo.ShopInfo info)
	{
		m_Info = info;
		Refrash();
	}

	void Refrash()		
	{
		if ( m_Info != null)
		{
			m_LabelName.text = Locale.Get(m_Info.name);
			// The localized description is written back into m_Info, and the quote stripping below
			// also rewrites its fields in place.
			m_Info.desc = Locale.Get(m_Info.desc);

			if(m_Info.amount.StartsWith("\""))
			{
				m_Info.amount = m_Info.amount.Replace("\"",string.Empty);
			}

			if(m_Info.desc.StartsWith("\""))
			{
				m_Info.desc = m_Info.desc.Replace("\"",string.Empty);
			}

			// Each amount entry is "Type value" and pairs by position with a description entry;
			// "Money 1000,Cash 50" shows two items and one plus sign.
			string[] contents = m_Info.amount.Split(',');
			string[] desc = m_Info.desc.Split(',');

			for(int i=0 ; i<m_Items.Length ; i++)
			{
				m_Items[i].SetActive( (i < contents.Length ));
			}

			for(int i=0 ; i<m_Pluss.Length ; i++)
			{
				m_Pluss[i].SetActive( (i < contents.Length -1));
			}

			m_GridItem.repositionNow = true;
			m_GridItem.Reposition(); 
			m_GridPlus.repositionNow = true;
			m_GridPlus.Reposition();

			
			int itemnum = 0;
			int descNum = 0;
			// Package 301 reserves slot 0 for the all-stance icon. Its entries containing "Item"
			// are skipped but still use up a description, so later labels stay aligned.
			if(m_Info.itemID == 301)
			{
				m_SpriteItem[0].spriteName = "05_Store_Event_Icon_01"; 
				m_LabelItem[0].text = Locale.Get("~AllStance"); 
				itemnum = 1;
			}
			foreach(string gradestring in contents)
			{
				if(!string.IsNullOrEmpty(gradestring))
				{
					if(m_Info.itemID == 301 && gradestring.Contains("Item") )
					{
						descNum++;
						continue;
					}

					string[] itemArr = gradestring.Split(' ');


					// Booster entries take their number from the last character of the type.
					if(itemArr[0].Contains("Booster"))
						UIAtlasManager.Instance.SetBoosterIcon(m_SpriteItem[itemnum] , int.Parse(itemArr[0].Substring(itemArr[0].Length-1,1)));
					else
					{
						UIAtlasManager.eType eType = (UIAtlasManager.eType)System.Enum.Parse(typeof(UIAtlasManager.eType), itemArr[0]);
						UIAtlasManager.Instance.SetPackageIcon(m_SpriteItem[itemnum] , eType , int.Parse(itemArr[1]));
					}


					m_LabelItem[itemnum].text = desc[descNum++];
					itemnum++;
				}

			}
			m_LabelDesc.text = Locale.Get("~BuyThis",Locale.Get(m_Info.name)); 
			m_LabelPrice.text = m_Info.priceKr;
		}
	}
	
	public void OnClickBuy()
	{
		// priceKr is parsed as an integer and compared with the player's cash; if cash is short,
		// this popup closes and the gold shop opens on the Cash tab.
		if(int.Parse(m_Info.priceKr) > PlayerInfo.Instance.m_Cash  )
		{
			base.gameObject.SetActive(false);
			UIManager.Instance.Open_GoldShop(GameInfo.PriceType.Cash);
		}
		else
		{
			PlayerInfo.Instance.BuyShopItem(m_Info.itemID , (p, success)=>
			{
				// Success is judged by the response's ERROR code, not by the callback flag.
				if(p.ERROR == 0)
				{
					try
					{
						string name = Locale.Get(m_Info.name);
						int count = 1;
						double price = double.Parse(m_Info.priceKr);

						AnalyticsManager.instace.Buy(name, count, price);
					}
					
					catch(UnityException e)
					{
						Debug.LogError(e.StackTrace);
					}



					PlayerInfo.Instance.RefreshInfo(UIAtlasManager.eType.Item);
					PlayerInfo.Instance.RefreshInfo(UIAtlasManager.eType.Stance);
					PlayerInfo.Instance.RefreshInfo(UIAtlasManager.eType.Artifact);
					SoundManager.Instance.SoundPlay("Money_Get", -1);
					UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("BuyOk"), null);
					base.gameObject.SetActive(false);
				}
				else
				{
					UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
				}
				
			});
		}
	}
}
