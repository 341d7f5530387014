/*
 * Runs one present draw: each of the three card buttons records which card was picked and requests
 * a lottery from the server. On success the reward is stored in UI_Present and the point displays
 * are refreshed. Then all three cards are revealed along with the close button.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Present_Draw : MonoBehaviour {

	public UI_Present_Result m_Item1;
	public UI_Present_Result m_Item2;
	public UI_Present_Result m_Item3;

	public GameObject m_CloseBut;

	int iSelectNum = 0;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
		// The close button stays hidden until the cards have been revealed.
		m_CloseBut.SetActive(false);
	}

	public void OpenPreasentDraw1()
	{
		iSelectNum = 1;
		OpenPreasentDraw();
	}

	public void OpenPreasentDraw2()
	{
		iSelectNum = 2;
		OpenPreasentDraw();
	}

	public void OpenPreasentDraw3()
	{
		iSelectNum = 3;
		OpenPreasentDraw();
	}


	public void OpenPreasent()
	{
		List<GameInfo.GamblingInfo> list = GameInfo.m_GamblingTable["PresentBox"];
		List<GameInfo.GamblingInfo> result = UIAtlasManager.Instance.GetGamblingNum(list, UI_Present.Instance.m_iPreasentType, UI_Present.Instance.m_iPreasentCount);

		// The picked card gets result[0] and the result effect, and the other two show result[1]
		// and result[2], so the list must hold at least three entries. Any other iSelectNum leaves
		// the cards' earlier items in place.
		switch(iSelectNum)
		{
		
		case 1:
			m_Item1.bResult = true;
			m_Item2.bResult = false;
			m_Item3.bResult = false;

			m_Item1.m_Item = result[0];
			m_Item2.m_Item = result[1];
			m_Item3.m_Item = result[2];
			break;
		
		case 2:
			m_Item1.bResult = false;
			m_Item2.bResult = true;
			m_Item3.bResult = false;

			m_Item1.m_Item = result[1];
			m_Item2.m_Item = result[0];
			m_Item3.m_Item = result[2];
			break;
		
		case 3:
			m_Item1.bResult = false;
			m_Item2.bResult = false;
			m_Item3.bResult = true;

			m_Item1.m_Item = result[1];
			m_Item2.m_Item = result[2];
			m_Item3.m_Item = result[0];
			break;
		}
		m_Item1.Open();
		m_Item2.Open();
		m_Item3.Open();
		m_CloseBut.SetActive(true);

	}

	public void OpenPreasentDraw()
	{
		PlayerInfo.Instance.Lottery( (HttpNetwork.Packet p, bool success) => {

			// On failure nothing is revealed and the close button stays hidden.
			if (success)
			{
				CustomNetwork.LOTTERY pac = p as CustomNetwork.LOTTERY;
				UI_Present.Instance.m_iPreasentType = pac.reward.type;
				UI_Present.Instance.m_iPreasentIndex = pac.reward.itemID;
				UI_Present.Instance.m_iPreasentCount = pac.reward.amount;

				UI_Present.Instance.Init();
				UI_OPMainLobby_Character.Instance.SetPresentLable();

				OpenPreasent();
			}
		});
	}

}
