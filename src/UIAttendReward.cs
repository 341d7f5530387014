/*
 * Fills one attendance slot with the reward's icon and amount label, and shows its stamp according
 * to the slot state; UIAttendCheck calls Set for each slot.
 */
using UnityEngine;
using System.Collections;

public class UIAttendReward : MonoBehaviour 
{
	public UISprite m_SpriteIcon;
	public UILabel	m_LabelValue;
	public Animator m_StampAnimator;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public enum eStempState
	{
		NotYet,
		Active,
		Done
	}
	
	
	public void Set(string type , int iValue , eStempState eState)
	{
		string retvalue;
		string retString;

		// A booster type ends in its number, so "Booster3" uses icon and table row 3, and its
		// label shows the amount.
		if(type.Contains("Booster"))
		{
			int index = int.Parse(type.Substring(type.Length-1,1));
			UIAtlasManager.Instance.SetBoosterIcon(m_SpriteIcon,index);

			retvalue = GameInfo.m_SuvivalItemTable[index].name;
			retString = iValue.ToString();
		}
		else
		{
			UIAtlasManager.eType eType = (UIAtlasManager.eType)System.Enum.Parse(typeof(UIAtlasManager.eType), type);
			retvalue = UIAtlasManager.Instance.SetIconName(m_SpriteIcon,eType, iValue);
			
			// SetIconName returns a name only for item-like types, whose value is an ID rather
			// than an amount, so their label is left blank.
			if(string.IsNullOrEmpty(retvalue))
			{
				retString = iValue.ToString();
			}
			else
			{
				retvalue = Locale.Get(type);
				retString = string.Empty;
			}
		}
		m_LabelValue.text = retString;

		if(eState == eStempState.Done)
		{
			m_StampAnimator.enabled = false;
		}
		
		// Done shows the stamp without animating, Active reveals it after half a second, and
		// NotYet hides it.
		if(eState == eStempState.Active)
		{
			StartCoroutine(ActiveStamp());
		}
		else
		{
			m_StampAnimator.gameObject.SetActive( ((eState == eStempState.NotYet)? false : true));
		}
		
	}
	
	IEnumerator ActiveStamp()
	{
		yield return new WaitForSeconds(0.5f);
		m_StampAnimator.gameObject.SetActive(true);
	}
}
