/*
 * Keeps the in-game HUD in step with game state. Update refreshes score, money and kill count
 * every frame, then either the player life bar and survival fever bar or, in boss modes, the hero
 * and boss bars, plus the speed-round timer. OnEnable picks the layout through SetActive, which
 * sizes the life bar from the hero's maximum life and any HP-up item, or arms m_bRefresh for the
 * boss bars. The speed-round timer escalates through two one-shot animations and then a red/white
 * blink driven by iTween callbacks that re-schedule themselves until time runs out. Other scripts
 * reach it through the static Instance set in Start.
 */
using UnityEngine;
using System.Collections;

public class UIHUD : MonoBehaviour
{
    #region UI Control Variable

    public UIHUD_RankScore m_UIHUD_RankScore;

    public Animator m_AnimatorSpeedMode;

    public UILabel m_LabelScore;
    public UILabel m_LabelMoney;

    public UILabel m_KillCount;

    public GameObject m_timeUI;
    public UILabel m_Time;
    public UILabel m_TimeEffectLabel;

    public UILabel m_Wave;
    private int m_WaveIndex = 0;

    public UISprite m_LifeBar;
    public UISprite m_BossLifeBar;
    public UISprite m_BossLifeBar_Hero;

    public UISprite m_FeverBar;

    public UISprite m_LifeBarBG;

    public UISprite m_LifeBarItem;

    public static UIHUD Instance;

    public UILabel m_UseingItem;

    public GameObject m_KillCount_Obj;
    public GameObject m_FeverBarEffect;

    public GameObject m_LifeBarEffect;
    public GameObject m_BossLifeBarEffect;
    public GameObject m_BossLifeBarEffec_Hero;

    public GameObject m_StageBar_obj;
    public GameObject m_BossBar_obj;

    public GameObject m_WarningEffect;

    public UITexture m_WarningTexture;

    private TweenScale m_bonusTween;

    //피버
    public float m_fFeverBarEffect;

    //HP
    float m_fLifeBarEffect = 0;
    /// <summary>
    /// Full widths of the boss bars, captured in SetActive(false); each effect marker is placed at
    /// width times fill.
    /// </summary>
    float m_fBossLifeBarEffect = 0;
    float m_fBossLifeBarEffec_Hero = 0;

    //Life
    int iTotal_LifeSize = 0;
    /// <summary>
    /// Together with iTotal_LifeSize, set in SetActive: the bar's total width and the width of the
    /// HP-up segment at its right end, which is zero without the item.
    /// </summary>
    int iHPItemsize = 0;
    private float m_fBossLife;
    /// <summary>
    /// True only between SetActive(false) and ClearBossLifeBar; Update refreshes the boss bars only
    /// while it is set.
    /// </summary>
    private bool m_bRefresh = false;
    #endregion

    #region Events
    void Start()
    {
        Instance = this;
        if (UIManager.Instance != null)
            UIManager.Instance.m_InGame_HUD = this.gameObject;

        // Full fever bar width, read once so the marker can be placed at width × fill.
        m_fFeverBarEffect = m_FeverBar.localSize.x;
    }

    public GameObject record;

    void OnEnable()
    {
        // The record button shows only when recording is available, switched on by the player, and
        // outside survival.
        bool recordVisible = IABManager.Instance.RecordAvailable() && PlayerInfo.Instance.isRecordGameOn && !GameMode.IsSuvival;
        record.SetActive(recordVisible);

        // Boss rounds use the boss bar layout; every other mode uses the stage bar.
        SetActive(GameMode.m_Mode != GameMode.eMode.BossRound && GameMode.m_Mode != GameMode.eMode.BossRound_Raid);
        
        // The fever bar's grandparent container is shown only in survival.
        m_FeverBar.transform.parent.parent.gameObject.SetActive(GameMode.IsSuvival);
        m_timeUI.SetActive(GameMode.m_Mode == GameMode.eMode.SpeedRound);

        // Resets the blink state so a new speed round starts white with both warnings unplayed.
        colorValue = 1f;
        isCurrRed = false;
        m_Time.color = Color.white;

        InitSpeedMode();
    }

    private void InitSpeedMode()
    {
        isWarningAniPlayed30 = false;
        isWarningAniPlayed10 = false;
        isChangeColorStart = false;
    }

    void Update()
    {
        if (GameManager.Instance == null)
            return;

        // {0:#,##0} adds thousands separators; for example, 1234567 shows as 1,234,567.
        m_LabelScore.text = string.Format("{0:#,##0}", RewardManager.Instance.RewardScore);
        m_LabelMoney.text = string.Format("{0:#,##0}", RewardManager.Instance.RewardMoney);

        //처치수
        SetKillCountLable();

        //웨이브 정보
        if (m_WaveIndex != Config.Instance.wave + 1)
        {
            m_WaveIndex = Config.Instance.wave + 1;
        }


        //라이프
        if (GameMode.m_Mode != GameMode.eMode.BossRound && GameMode.m_Mode != GameMode.eMode.BossRound_Raid)
        {
            SetLifeBar();
            SetLifeBarEffect();

            int iRemainCount = 0;
            if (GameMode.m_Mode == GameMode.eMode.SmashRound) {
                iRemainCount = StreamManager.Instance.DropObjMax - GameManager.Instance.KillCount;
            } else {
                iRemainCount = StreamManager.Instance.EnemyMax - GameManager.Instance.KillCount;
            }
            if( iRemainCount < 0 ) {
                iRemainCount = 0;
            }
            if (BonusManager.IsActive == false && GameMode.IsSuvival)
            {
                // Cast to float so the ratio isn't truncated by integer division. Example: 15
                // kills of 60 gives 0.25, which puts the marker a quarter of the way along the
                // bar. During a bonus, FeverBarEffect drives the bar instead.
                m_FeverBar.fillAmount = (float)GameManager.Instance.KillCount / StreamManager.Instance.EnemyMax;
                if (m_FeverBar.fillAmount == 0)
                {
                    m_FeverBarEffect.SetActive(false);
                }
                else
                {
                    m_FeverBarEffect.SetActive(true);
                    m_FeverBarEffect.transform.localPosition = new Vector2(m_fFeverBarEffect * m_FeverBar.fillAmount, 0f);
                }
                
            }

            if (prevActivePoint != iRemainCount)
            {
                prevActivePoint = iRemainCount;
            }
        }
        else
        {
            
            m_BossLifeBar_Hero.fillAmount = GameManager.Instance.m_Hero.fHeroLifeBarValue;
            // The hero marker offset is a negative width, so the marker sits further left as fill
            // grows. Example: width 300 and fill 0.5 put it at x = -150.
            m_BossLifeBarEffec_Hero.transform.localPosition = new Vector2(m_fBossLifeBarEffec_Hero * m_BossLifeBar_Hero.fillAmount, 0f);
            if (m_BossLifeBar_Hero.fillAmount == 0f)
            {
                m_BossLifeBarEffec_Hero.SetActive(false);
            }


            //보스
            if (GameMode.m_Mode == GameMode.eMode.BossRound)
            {
                if (StreamManager.Instance.GetEnemyList().Count > 0)
                {
                    m_fBossLife = 0f;
                    
                    foreach (Unit unit in StreamManager.Instance.GetEnemyList())
                    {
                        Enemy curEnemy = unit as Enemy;
                        // Each enemy adds BossLife plus one, so a boss with BossLife 0 still
                        // counts as one point.
                        m_fBossLife += curEnemy.BossLife+1;
                    }
                    if (m_fBossLife > 0f && m_bRefresh == true)
                    {
                        // Fill is the summed enemy life divided by BossManager's total life.
                        m_BossLifeBar.fillAmount = m_fBossLife / BossManager.Instance.Life;
                        m_BossLifeBarEffect.transform.localPosition = new Vector2(m_fBossLifeBarEffect * m_BossLifeBar.fillAmount, 0f);
                    }
                }
            }
            else if (GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
            {
                if (m_bRefresh == true && GameManager.Instance.m_IsGameStart == true)
                {
                    m_BossLifeBar.fillAmount = (float)StreamManager.Instance.m_Boss_Raid.Life / BossManager.Instance.Life; 
                    m_BossLifeBarEffect.transform.localPosition = new Vector2(m_fBossLifeBarEffect * m_BossLifeBar.fillAmount, 0f);
                }
            }
        }

        // The timer only runs while its UI is active, which OnEnable ties to the speed round.
        if( m_timeUI.activeInHierarchy )
        {
            UpdateSpeedModeTimeAni();
        }
    }

    int prevActivePoint = 0;
    int prevRemainTime = 0;

    bool isWarningAniPlayed30 = false;
    bool isWarningAniPlayed10 = false;
    bool isChangeColorStart = false;

    /// <summary>
    /// Because of the else-if chain, it escalates by at most one step per frame. Example: if the
    /// time first reads 9, one frame plays the 30-second pulse, the next the 10-second pulse, and
    /// the next starts the blink. At zero or below it returns before updating the text.
    /// </summary>
    private void UpdateSpeedModeTimeAni()
    {
        float t = GameManager.Instance.remainTime;
        if (t <= 0)
            return;

        if (t < 31 && isWarningAniPlayed30 == false)
        {
            m_AnimatorSpeedMode.Play("UI_SM_CountSize");
            isWarningAniPlayed30 = true;
        }
        else if (t < 11 && isWarningAniPlayed10 == false)
        {
            m_AnimatorSpeedMode.Play("UI_SM_CountSize");
            isWarningAniPlayed10 = true;
        }
        else if (t < 10 && isChangeColorStart == false)
        {
            ChangeColor(0.1f);
            isChangeColorStart = true;
        }
        else if (t < 10)
        {
            // colorValue is driven by the running tween: 1 shows white and 0 shows red.
            m_Time.color = new Color(1, colorValue, colorValue);
        }

        // One decimal place; for example, 9.46 shows as 9.5.
        m_Time.text = string.Format("{0:0.0}", t);
    }

    float colorValue;
    bool isCurrRed;

    /// <summary>
    /// Called by name from iTween's onupdate on each tween step.
    /// </summary>
    private void UpdateColor(float value)
    {
        colorValue = value;
    }

    /// <summary>
    /// Called by name from iTween's oncomplete with the segment time. While time remains it
    /// reverses direction and starts the next 0.1 s segment, which gives the red/white blink.
    /// Otherwise it leaves the text red and clears the flags so the warnings can play again.
    /// </summary>
    private void CompleteChangeColor(float time)
    {
        if (GameManager.Instance.remainTime > 0)
        {
            isCurrRed = !isCurrRed;
            ChangeColor(time);
        }
        else
        {
            m_Time.color = Color.red;
            InitSpeedMode();
        }
    }

    /// <summary>
    /// Tweens colorValue from 1 to 0 when the text is white and from 0 to 1 when it is red. The
    /// callbacks are passed by name as strings, so renaming UpdateColor or CompleteChangeColor
    /// breaks the blink.
    /// </summary>
    private void ChangeColor(float time, float delay = 0)
    {
        Hashtable table = new Hashtable();
        table["from"] = isCurrRed ? 0 : 1;
        table["to"] = isCurrRed ? 1 : 0;
        table["time"] = time;
        table["delay"] = delay;
        table["easetype"] = iTween.EaseType.linear;
        table["onupdate"] = "UpdateColor";
        table["oncomplete"] = "CompleteChangeColor";
        table["oncompleteparams"] = time;

        iTween.ValueTo(this.gameObject, table);
    }

    

    #endregion

    #region Update Method 
    /// <summary>
    /// Survival shows total kills; other modes show the targets left, and the label keeps its last
    /// value once kills pass the target.
    /// </summary>
    public void SetKillCountLable() {
        //KILL
        if (GameMode.IsSuvival) {
            m_KillCount.text = GameManager.Instance.TotalKillCount.ToString();
        } else {
            int TargetCount = 0;
            TargetCount = StreamManager.Instance.EnemyMax;
            if (GameMode.m_Mode == GameMode.eMode.SmashRound) {
                TargetCount = StreamManager.Instance.DropObjMax;
            }
            if( TargetCount - GameManager.Instance.KillCount >= 0 ) {
                m_KillCount.text = (TargetCount - GameManager.Instance.KillCount).ToString();
            }
        }
    }

    /// <summary>
    /// bSet true lays out the stage bar and sizes the life bar; false switches to the boss bars at
    /// full fill and arms m_bRefresh. Example: fLifeMax 300 gives 210 units, and an HP-up of 100
    /// takes 70 of them at x = 140, leaving the main bar 140 wide and the background 225.
    /// </summary>
    public void SetActive(bool bSet)
    {
        m_StageBar_obj.SetActive(bSet);
        m_BossBar_obj.SetActive(!bSet);
        
        //현재 Life Bar  정보
        m_LifeBar.spriteName = "In_G_Gage_Life_On";
        

        m_KillCount_Obj.SetActive(bSet);


        if (bSet)
        {
            //Life Bar
            m_LifeBarEffect.SetActive(bSet);

            if (GameManager.Instance != null)
            {
                iTotal_LifeSize = 0;
                iHPItemsize = 0;
                int Bgsize = 15;

                if (GameManager.Instance.m_Hero != null)
                    iTotal_LifeSize = (int)(GameManager.Instance.m_Hero.fLifeMax * fHP1Size);

                // Caps the bar at 420 units; for example, fLifeMax 700 would otherwise give 490.
                if (iTotal_LifeSize > 420)
                { 
                    iTotal_LifeSize = 420; 
                }

                m_LifeBarItem.fillAmount = 0;
                m_LifeBar.fillAmount = 1;

                //시작 Life사이즈
                if (StoreItemManager.Instance.m_bHpUpItemUse)
                {
                    m_LifeBar.spriteName = "In_G_Gage_Life_OnCut";

                    iHPItemsize = (int)(StoreItemManager.Instance.m_fHpUpValue * fHP1Size);

                    m_LifeBarItem.fillAmount = 1;
                    m_LifeBarItem.transform.localPosition = new Vector2(iTotal_LifeSize - iHPItemsize, 0f);
                    m_LifeBarItem.width = iHPItemsize;

                }

                m_LifeBarBG.width = iTotal_LifeSize + Bgsize;              
                m_LifeBar.width =  ( iTotal_LifeSize - iHPItemsize );
                m_WarningTexture.width = m_LifeBarBG.width;

            }
        }
        else
        {
            //Boss
            m_BossLifeBarEffect.SetActive(!bSet);
            m_BossLifeBarEffec_Hero.SetActive(!bSet);

            m_BossLifeBar.fillAmount = 1;
            m_BossLifeBar_Hero.fillAmount = 1;
            m_fBossLifeBarEffect = m_BossLifeBar.localSize.x;
            m_BossLifeBarEffect.transform.localPosition = new Vector2(m_fBossLifeBarEffect, 0f);

            m_fBossLifeBarEffec_Hero = -(m_BossLifeBar_Hero.localSize.x);

            m_bRefresh = true;
        }
    }
    /// <summary>
    /// UI units per point of life.
    /// </summary>
    const float fHP1Size = 0.7f;
    /// <summary>
    /// Places the marker at the filled end across both segments. Example: total 210, item 70, main
    /// fill 1 and item fill 0.5 give 140 + 35 = 175.
    /// </summary>
    public void SetLifeBarEffect()
    {
        float fEffectPos = 0;
        if (GameManager.Instance.m_Hero.Life <= 0)
        {
            fEffectPos = 0;
            m_LifeBarEffect.SetActive(false);
        }
        else
        {
            if (StoreItemManager.Instance.m_bHpUpItemUse)
            {
                fEffectPos = (iTotal_LifeSize - iHPItemsize) * m_LifeBar.fillAmount + iHPItemsize * m_LifeBarItem.fillAmount;
            }
            else
            {
                fEffectPos = iTotal_LifeSize * m_LifeBar.fillAmount;
            }

            if( fEffectPos > 420)
            {

                fEffectPos = 420; 
            }

            m_LifeBarEffect.SetActive(true);
            m_LifeBarEffect.transform.localPosition = new Vector2(fEffectPos, 0f);
        }
    }

    /// <summary>
    /// With the HP-up item, life above the base maximum (fLifeMax minus the item value) goes into
    /// the item segment. Example: with fLifeMax 300 and an item of 100, Life 250 compares 175 &gt;
    /// 140, so the main bar is full and the item shows 50/100 = 0.5; Life 100 gives main 0.5 and
    /// item 0.
    /// </summary>
    public void SetLifeBar() 
    {  
        if (StoreItemManager.Instance.m_bHpUpItemUse)
        {
            int HP1 = (int)(  ( GameManager.Instance.m_Hero.fLifeMax - StoreItemManager.Instance.m_fHpUpValue ) * fHP1Size);
            int HP = (int)(  GameManager.Instance.m_Hero.Life * fHP1Size );
            float fRemain = GameManager.Instance.m_Hero.Life - ( GameManager.Instance.m_Hero.fLifeMax - StoreItemManager.Instance.m_fHpUpValue );

            
            if (HP > HP1)
            {
                m_LifeBar.fillAmount = 1;
                m_LifeBarItem.fillAmount = fRemain / StoreItemManager.Instance.m_fHpUpValue;
            }
            else
            {
                m_LifeBar.fillAmount = GameManager.Instance.m_Hero.Life / (GameManager.Instance.m_Hero.fLifeMax - StoreItemManager.Instance.m_fHpUpValue);
                m_LifeBarItem.fillAmount = 0;
              
            }
        }
        else
        {
            m_LifeBar.fillAmount = GameManager.Instance.m_Hero.fHeroLifeBarValue;
        }
        // The warning shows when the main bar is at 20 % or less.
        if (m_LifeBar.fillAmount <= 0.2f)
        {
            m_WarningEffect.SetActive(true);
        }
        else
        {
            m_WarningEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Shows BonusTime over BonusTimeMax in place of the kill ratio that Update uses outside a
    /// bonus.
    /// </summary>
    public void FeverBarEffect(float BonusTime, float BonusTimeMax)
    {
        m_FeverBarEffect.SetActive(true);
        m_FeverBar.fillAmount = BonusTime / BonusTimeMax;
        m_FeverBarEffect.transform.localPosition = new Vector2(m_fFeverBarEffect * m_FeverBar.fillAmount, 0f);
    }

    public void ClearBossLifeBar()
    {
        // Stops Update from refreshing the boss bar until SetActive(false) runs again.
        m_bRefresh = false;
        m_fBossLife = 0f;
        m_BossLifeBar.fillAmount = 0f;
        m_BossLifeBarEffect.SetActive(false);
    }

    public void ChangeToRed()
    {
        m_Time.color = Color.red;
    }

    public void ChangeToWhite()
    {
        m_Time.color = Color.white;
    }


    #endregion
}
