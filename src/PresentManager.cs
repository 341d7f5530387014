/*
 * Exposes the most recently started instance as Instance and holds one selected present type; the
 * enum members carry explicit values 0 to 6.
 */
using UnityEngine;

public class PresentManager : MonoBehaviour 
{
	public static PresentManager Instance;

	public enum ePresentType
	{
		DailyPoint		= 0,
		FriendWinPoint	= 1,
		StaminaGiftPoint = 2,
		InvitePoint		= 3,
		ItemBuyMoneyPoint = 4,
		ItemBuyCashPoint = 5,
		UsePoint		= 6,
	}

	public ePresentType m_PresentType;
	
	void Start () 
	{
		Instance = this;
	}

	void Update () 
	{

	}

}
