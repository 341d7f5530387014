using UnityEngine;
using System.Collections;

public class UISkill : MonoBehaviour
{
    /// <summary>
    /// This is emptied in Start after item creation and dot setup, so it is always empty once Start
    /// finishes.
    /// </summary>
    ArrayList Arr_num = new ArrayList();

    private int m_iSelectSkillNum;               

    public GameObject m_Item;                   //아이템
    public GameObject m_Item_Panel;             //아이템 설명 패널
    public UISprite[] m_Select_Count_Dot;       //점 이미지
    private UISprite[] Arr_sprite;              //점 이미지 변수
    private UISprite[] m_Tot;
    private UIGrid grid;   
        
    public UILabel m_Skill_name;                //스킬 레벨 
    public UILabel m_Skill_desc;                //스킬 설명

    public UILabel m_Skill_active;              //스킬 발동 개수 

    // Use this for initialization
    void Start()
    {
        // Items are created before the dots are set, and Arr_num is cleared only after both.
        AddItem();                      //아이템생성
        SetDotActive();                 //도트 비/활성화
        Arr_num.Clear();
        
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddItem()
    {
    }

    //아이템 보유 비/활성화
    public void SelectSkill(GameObject obj)
    {
    }

    //카드 점 비/활성화
    public void SetDotActive()
    {
    }

    //스킬 번호
    public void SelectSkillNum()
    {        
    }

    //스킬 정보
    public void Skill_Info(GameObject obj)
    {                   
    }


}
