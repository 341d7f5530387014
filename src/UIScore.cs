using UnityEngine;

public class UIScore : MonoBehaviour {
    public static UIScore Instance = null;                              //UIScore static 변수|
    
    public UILabel Tot_Score;                       //총 점수
    public UILabel Add_Score;                       //추가 점수
    public Animation Ani_AddScore;                  //추가 점수 표시 애니메이션

	void Start () {
        // Instance is set in Start, so callers that reach it before this object's first frame see
        // null.
        Instance = this;                         //C#에서 this는 자기자신을 받아오는 역할을 합니다.
                                                 //UIScore static이 자기자신을 가리킵니다.
	}
	
	void Update () {

	}

    //스코어 보여주기
    public void ShowTotScore(string _TotScore, string _AddScore)
    {
        // An add score of "0" or empty only resets the total label to "0", ignoring _TotScore, and
        // plays nothing.
        if(_AddScore != "0" && _AddScore != string.Empty)
        {
            Tot_Score.text = _TotScore;                 
            Add_Score.text = _AddScore;
            
            //애니메이션 중지 시키기
            if (Ani_AddScore.IsPlaying("add_score"))
            {
                // Stopping first makes the following Play restart the clip from its beginning for
                // each new score.
                Ani_AddScore.Stop();
            }

            // This is about 2. With a 0.016 s frame it is 2.032. The One or delayed strike
            // replaces it with 10.
            float fSpeed = 2.0f + (2.0f * Time.unscaledDeltaTime);

            if(SpecialAttackManager.Instance.IsTheOneActive)        //더 원 활성화 상태일 때, 애니메이션 속도 조절
            {
                fSpeed = 10.0f;
            }
            else if(GameManager.Instance.m_Hero.m_IsDelayedStrikeActive)    //연환격 활성화 상태일 때, 애니메이션 속도 조절
            {
                fSpeed = 10.0f;
            }

            Ani_AddScore["add_score"].speed = fSpeed;
            Ani_AddScore.Play("add_score");
        }
        else
        {
            Tot_Score.text = "0";
        }
    }
}
