/*
 * Maps reward, item, booster and mission types to sprite names in the icon atlas, either setting
 * them on NGUI sprites or returning them as strings. SetIconName does the core work;
 * SetBoosterIcon and SetPackageIcon handle a few types themselves and fall back to it. Only the
 * Item branch of SetIconName returns a localized name, and callers use that to tell items apart
 * from countable rewards. GetGamblingNum picks three distinct rows from a gambling list and puts
 * the row matching the awarded reward first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAtlasManager : MonoBehaviour 
{
	public static UIAtlasManager Instance ;
	
	public UIAtlas m_02_OPStore;
	public UIAtlas m_06_Icon;

	public string m_ResultInfoCount;
	/// <summary>
	/// Mystique and Exp are aliases, so parsing either name gives the same value as Item or
	/// ExpPoint.
	/// </summary>
	public enum eType
	{
		Money, Cash,Stamina,Item,Stance,Artifact,PresentPoint,ExpPoint,InstantItem,HighTicket,Ticket,GMText,
		Mystique = Item, Exp = ExpPoint
	}
	public eType m_Type;

	void Start ()	
	{
		Instance = this;
		m_ResultInfoCount = string.Empty;
	}
	
	void Update () 
	{
	}

	public UIAtlas GetAtlas()
	{
		return m_06_Icon;
	}

	/// <summary>
	/// Always switches the sprite to m_06_Icon. Stance and Artifact are folded into Item, which
	/// looks iItemId up in m_ItemTable by its decimal string and returns the localized item name.
	/// Every other type returns an empty string.
	/// </summary>
	public string SetIconName(UISprite _sprite , eType _Type ,int iItemId = 0 )
	{
		string retname = string.Empty;
		_sprite.atlas = m_06_Icon;

		if ( _Type == eType.Stance || _Type == eType.Artifact)
			_Type = eType.Item;

		switch( _Type)
		{
			case eType.Money:
			{
				_sprite.spriteName = "Main_Top_Icon_01";
				break;
			}
			case eType.Cash:
			{
				_sprite.spriteName = "Main_Top_Icon_02";
				break;
			}
			case eType.Stamina:
			{
				_sprite.spriteName = "Main_Top_Icon_03";
				break;
			}
			case eType.Item:
			{

				GameInfo.ItemInfo _itemInfo = GameInfo.m_ItemTable[ iItemId.ToString() ];

				_sprite.spriteName = _itemInfo.icon;
				retname = retname + Locale.Get( _itemInfo.name );
				break;
			}
			case eType.PresentPoint:
			{
				_sprite.spriteName = "11_Mission_06_PresentPoint";
				break;
			}
			case eType.ExpPoint:
			{
				_sprite.spriteName = "11_Mission_08_ExpPoint";
				break;
			}
			case eType.InstantItem:
			{
				// Appends the ID to a fixed prefix, so ID 4 gives "01_Game_Mode_Icon_04".
				_sprite.spriteName = "01_Game_Mode_Icon_0" + (iItemId) ;
				break;
			}

			case eType.Ticket:
			{
				_sprite.spriteName = "Event_Icon_07";
				break;
			}
			case eType.HighTicket:
			{
				_sprite.spriteName = "Event_Icon_06";
				break;
			}
			case eType.GMText:
			{
				_sprite.spriteName = "11_Mission_Icon_04_Action";
				break;
			}
		}

		return retname;
	}

	
	/// <summary>
	/// ExpUp and MoneyUp reuse the experience and money icons. Any other number is appended to the
	/// game-mode icon prefix, so 2 becomes "01_Game_Mode_Icon_02".
	/// </summary>
	public void SetBoosterIcon(UISprite _sprite , int iNum)
	{
		if(iNum == (int)StoreItemManager.eItemType.ExpUp)
		{
			SetIconName(_sprite , UIAtlasManager.eType.ExpPoint , 0);
		}
		else if ( iNum == (int)StoreItemManager.eItemType.MoneyUp )
		{
			SetIconName(_sprite , UIAtlasManager.eType.Money , 0);
		}
		else
		{
			_sprite.atlas = Instance.m_06_Icon;
			_sprite.spriteName = "01_Game_Mode_Icon_0"+iNum;
		}
	}
	
	/// <summary>
	/// Money and Stamina get package-specific sprites without changing the sprite's atlas; every
	/// other type goes through SetIconName.
	/// </summary>
	public void SetPackageIcon(UISprite _sprite , UIAtlasManager.eType _Type ,int iItemId = 0 )
	{
		switch( _Type)
		{
			case eType.Money:
			{
				_sprite.spriteName = "Silver_Icon_03";
				break;
			}
			case eType.Stamina:
			{
				_sprite.spriteName = "Noodles_Icon_02";
				break;
			}
			default:
				SetIconName(_sprite , _Type , iItemId);
				break;
		}
	}

	/// <summary>
	/// Reward types 0–5 map to Money, Cash, Stamina, Mystique, Stance and Artifact, the same
	/// numbering GetTypeNum returns. The first row matching both type and amount becomes slot 0.
	/// Random distinct indices are then drawn until three are held; if no row matches, all three
	/// are random. The list needs at least three rows for the draw to finish.
	/// </summary>
	public List<GameInfo.GamblingInfo> GetGamblingNum(List<GameInfo.GamblingInfo> list,int iRewardType,int iRewardAmount)
	{
		List<int> iSlotNum = new List<int>();

		string rewardtype = string.Empty;
		switch(iRewardType)
		{
			case 0:
				rewardtype = "Money";
				break;
			case 1:
				rewardtype = "Cash";
				break;
			case 2:
				rewardtype = "Stamina";
				break;
			case 3:
				rewardtype = "Mystique";
				break;
			case 4:
				rewardtype = "Stance";
				break;
			case 5:
				rewardtype = "Artifact";
				break;
		}

		for(int i = 0 ; i < list.Count ; i++)
		{
			if ( list[i].type == rewardtype && list[i].count == iRewardAmount )
			{
				iSlotNum.Add(i);
				break;
			}

		}
		int iRandom = 0;
		bool isLoop = true;

		while(isLoop)
		{
			iRandom = Random.Range(0,list.Count);
			if(!iSlotNum.Contains( iRandom ))
			{
				iSlotNum.Add(iRandom);
				
				if(iSlotNum.Count ==3)
					isLoop = false;
			}
		}

		List<GameInfo.GamblingInfo> itemList = new List<GameInfo.GamblingInfo>();
		itemList.Add(list[iSlotNum[0]]);
		itemList.Add(list[iSlotNum[1]]);
		itemList.Add(list[iSlotNum[2]]);
	
		return  itemList;
	}

	/// <summary>
	/// Unknown mission types come back unchanged as the sprite name.
	/// </summary>
	public string GetMissionIcon(string type)
	{
		string retname = type;
		switch(type)
		{
			case "Survivor":
				retname ="11_Mission_Icon_05_Survival";
				break;

			case "Stage":
				retname = "11_Mission_Icon_06_Stage";
				break;
			case "Shop":
				retname = "11_Mission_Icon_02_Store";
				break;
			case "Event":
				retname = "11_Mission_Icon_01_Attendance";
				break;
		}
		return retname;
	}
	/// <summary>
	/// Unknown reward types give an empty sprite name.
	/// </summary>
	public string GetMissionIconReward(string type)
	{
		string retname = string.Empty;
		switch(type)
		{
			case "Money":
				retname ="Main_Top_Icon_01";
				break;
			
			case "Cash":
				retname = "Main_Top_Icon_02";
				break;
			case "Stamina":
				retname = "Main_Top_Icon_03";
				break;
			
			case "Stance":
				retname = "11_Mission_03_Stance";
				break;
			case "Mystique":
				retname = "11_Mission_04_Mystique";
				break;
			case "Artifact":
				retname = "11_Mission_05_Artifact";
				break;
			case "PresentPoint":
				retname = "11_Mission_06_PresentPoint";
				break;
			case "Coupon":
				retname = "11_Mission_07_Coupon";
				break;
			case "ExpPoint":
				retname = "11_Mission_08_ExpPoint";
				break;
		}
		return retname;
	}

	
	static Dictionary<string,int>  dictMissionIcon = new Dictionary<string, int>()
    {
		{"Survivor",0},
		{"Stage",1},
		{"Shop",2},
		{"Event",3}
    };
	
	static Dictionary<string,int>  dictMissionReward = new Dictionary<string, int>()
    {
		{"Money",0},
		{"Cash",1},
		{"Stamina",2},
		{"Mystique",3},
		{"Stance",4},
		{"Artifact",5},
    };
	/// <summary>
	/// Each booster key maps its grade letter to a rank, from S as 0 through F as 5; RandomItem has
	/// no grade and maps to 0.
	/// </summary>
	static Dictionary<string,int>  dictGradeBoosterItemInfo = new Dictionary<string, int>()
    {
		{"HPUp_S",0},
		{"HPUp_A",1},
		{"HPUp_B",2},
		{"HPUp_C",3},
		{"HPUp_D",4},
		{"HPUp_F",5},
		{"ScoreUp_S",0},
		{"ScoreUp_A",1},
		{"ScoreUp_B",2},
		{"ScoreUp_C",3},
		{"ScoreUp_D",4},
		{"ScoreUp_F",5},
		{"Revival_S",0},
		{"Revival_A",1},
		{"Revival_B",2},
		{"Revival_C",3},
		{"Revival_D",4},
		{"Revival_F",5},
		{"ExpUp_S",0},
		{"ExpUp_A",1},
		{"ExpUp_B",2},
		{"ExpUp_C",3},
		{"ExpUp_D",4},
		{"ExpUp_F",5},
		{"ArmorUp_S",0},
		{"ArmorUp_A",1},
		{"ArmorUp_B",2},
		{"ArmorUp_C",3},
		{"ArmorUp_D",4},
		{"ArmorUp_F",5},
		{"MoneyUp_S",0},
		{"MoneyUp_A",1},
		{"MoneyUp_B",2},
		{"MoneyUp_C",3},
		{"MoneyUp_D",4},
		{"MoneyUp_F",5},
		{"RandomItem",0}
    };

	public int iListKeyNum = -1;

	/// <summary>
	/// Reverse of the reward numbering in GetGamblingNum; any unlisted type returns 0, the same as
	/// Money.
	/// </summary>
	public int GetTypeNum(string _Type)
	{
		int num = 0;
		switch(_Type)
		{
			case "Money":
				num = 0;
				break;
			case "Cash" :
				num = 1;
				break;
			case "Stamina" :
				num = 2;
				break;
			case "Mystique" :
				num = 3;
				break;
			case "Stance" :
				num = 4;
				break;
			case "Artifact" :
				num = 5;
				break;
			
		}
		return num;
	}
}
