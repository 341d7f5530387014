/*
 * Tracks a star rating through a fill bar. The bar starts full at three stars. Misses and hits
 * lower it by 0.1, RemoveStar lowers it by 0.33, and it never drops below 0.3. AddStarGage moves
 * an effect marker along the bar and passes the old and new fill values to SetEffect. SetEffect
 * switches the star icons and on/off effects at the 0.6 and 1.0 thresholds and records the result
 * in m_iStar.
 */
using UnityEngine;

public class UIHUD_Star : MonoBehaviour {
    public static UIHUD_Star Instance;

	public UISprite m_StarBar;
	public GameObject m_Star1;
	public GameObject m_Star2;
	public GameObject m_Star3;
	public GameObject m_Star2_EffectOn;
	public GameObject m_Star3_EffectOn;
	public GameObject m_Star2_EffectOff;
	public GameObject m_Star3_EffectOff;
	public GameObject m_StarBarEffect;
    public int m_iStar;
	
	private float fOld;
	private float fNew;
	/// <summary>
	/// Local x of the marker when the bar is full. The marker sits at this value times the fill
	/// amount.
	/// </summary>
	private float m_fStarBarEffect = 223;
	void Start () {
		Instance = this;
	}

	void OnEnable() {
		m_StarBar.fillAmount = 1;
		m_StarBarEffect.transform.localPosition = new Vector2(m_fStarBarEffect, 0) ;
		SetStar ();
        m_iStar = 3;
		fOld = 1;
		fNew = 0;
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetStar () {
		m_Star1.SetActive (true);
		m_Star2.SetActive (true);
		m_Star3.SetActive (true);
		m_Star2_EffectOn.SetActive (false);
		m_Star3_EffectOn.SetActive (false);
		m_Star2_EffectOff.SetActive (false);
		m_Star3_EffectOff.SetActive (false);
	}

	public void Miss () {
		AddStarGage (-0.1f);
	}
	public void GetHit(){
		AddStarGage (-0.1f);
	}
	public void RemoveStar(){
		AddStarGage (-0.33f);
	}
	
	public void AddStarGage (float fNum) {
		// Changes are ignored during the in-game tutorial and after the game has finished.
		if (TutorialUICustom.Instance.m_InGameActive || GameManager.Instance.GameFinished){
			return;
		}
		m_StarBar.fillAmount += fNum;
		// Clamping at 0.3 lets the rating fall to one star, but the bar never empties.
		if (m_StarBar.fillAmount < 0.3f) {
			m_StarBar.fillAmount = 0.3f;
		}
		fNew = m_StarBar.fillAmount;
		if (fOld != fNew) {
			SetEffect();
		}
		m_StarBarEffect.transform.localPosition = new Vector2(m_fStarBarEffect * m_StarBar.fillAmount, 0);
	}
	
	/// <summary>
	/// fOld only updates when one of the four transitions matches, so it holds the fill value at
	/// the last star change. For example, a drop from 1.0 to 0.9 sets it to 0.9. Further drops to
	/// 0.8 and 0.7 leave it there until the bar falls below 0.6.
	/// </summary>
	public void SetEffect () {
		//2단계 변환.
		if (fOld < 0.6f && fNew >= 0.6f && fNew < 1f) {
			m_Star2.SetActive (true);
			m_Star3.SetActive (false);
			
			m_Star2_EffectOn.SetActive (true);
			m_Star3_EffectOn.SetActive (false);
			m_Star2_EffectOff.SetActive (false);
			m_Star3_EffectOff.SetActive (false);

			m_iStar = 2;
			fOld = m_StarBar.fillAmount;
		}
		//3단계 변환.
		else if (fOld >= 0.6f && fOld < 1f && fNew == 1f) {
			m_Star2.SetActive (true);
			m_Star3.SetActive (true);
			m_Star2_EffectOn.SetActive (false);
			m_Star3_EffectOn.SetActive (true);
			m_Star2_EffectOff.SetActive (false);
			m_Star3_EffectOff.SetActive (false);
            m_iStar = 3;
			fOld = m_StarBar.fillAmount;
		}
		//3 -> 2
		else if (fOld == 1f && fNew >= 0.6f && fNew < 1f) {
			m_Star2.SetActive (true);
			m_Star3.SetActive (false);
			m_Star2_EffectOn.SetActive (false);
			m_Star3_EffectOn.SetActive (false);
			m_Star2_EffectOff.SetActive (false);
			m_Star3_EffectOff.SetActive (true);
            m_iStar = 2;
			fOld = m_StarBar.fillAmount;
		}
		//2 -> 1
		else if (fNew < 0.6f && fOld >= 0.6f && fOld < 1f) {
			m_Star2.SetActive (false);
			m_Star3.SetActive (false);
			m_Star2_EffectOn.SetActive (false);
			m_Star3_EffectOn.SetActive (false);
			m_Star2_EffectOff.SetActive (true);
			m_Star3_EffectOff.SetActive (false);
            m_iStar = 1;
			fOld = m_StarBar.fillAmount;
		}
	}
}
