/*
 * Displays one item in a slot widget. A Set overload or Clear stores an item, its per-player data
 * and its basic table data. Refresh then pushes these into whichever sprites, labels and marks are
 * assigned, or calls Reset to blank them when there is no basic data. Descriptions come from the
 * held item when there is one, and otherwise from the skill table. Click handlers open item info,
 * enchanting or a slot purchase.
 */
using UnityEngine;

public class UISlot : MonoBehaviour
{
    /// <summary>
    /// Only Set(Item) assigns this. When it is null, Refresh and GetDesc fall back to the two info
    /// fields.
    /// </summary>
    protected Item m_Item;              
    protected PlayerInfo.ItemUserInfo m_ItemUserInfo; // NULL 가능 info 외 추가 정보.
    protected GameInfo.ItemInfo m_ItemInfo;           // NULL 불가능, basic 정보

    public GameObject m_InfoObj;        
    public GameObject m_HaveMark;       

    public UISprite m_SpriteIcon;
    public UISprite m_SpriteFrame;
    public UISprite m_SpriteFrameBG;
    public UILabel m_LabelEnchant;      
    public UILabel m_LableName;          
    public GameObject m_EquipMark;       
    public GameObject m_LockObj;        
    public UILabel m_LableLockLevel;         
    public UISprite m_LevelBar;         
    public UIButton m_BtnLevelBar;       
    public GameObject m_LevelBarMax;   

    public UILabel m_LabelDesc;         
    public UILabel m_LabelTurnDesc;   
  

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //적용
    public virtual void Set(Item item = null)
    {
        m_Item = item;

        // A null item leaves both info fields null, so Refresh ends in Reset and the slot shows
        // empty.
        m_ItemUserInfo = (item != null) ? item.m_UserInfo : null;
        m_ItemInfo = (item != null) ? item.m_Info : null;

        Refresh();
    }

    //Info적용
    public void Set(GameInfo.ItemInfo Info)
    {
        m_Item = null;

        m_ItemUserInfo = null;
        m_ItemInfo = Info;

        Refresh();
    }

    //UserInfo적용
    public void Set(PlayerInfo.ItemUserInfo itemUserInfo)
    {
        m_Item = null;

        m_ItemUserInfo = itemUserInfo;
        // The per-player data holds only an index, so the basic data is looked up in the item
        // table by itemIndex. itemUserInfo must not be null here.
        m_ItemInfo = GameInfo.m_ItemTable[itemUserInfo.itemIndex];

        Refresh();
    }

    //다시 쓰기
    public void Clear()
    {
        m_Item = null;

        m_ItemUserInfo = null;
        m_ItemInfo = null;

        Refresh();
    }

    //초기화 하기
    protected virtual void Reset()
    {
        // Every widget is null-checked because a slot may leave any of them unassigned. This
        // blanks the icons and texts and hides the marks and the level button.
        if (m_SpriteIcon != null)
        {
            m_SpriteIcon.spriteName = string.Empty;
        }
        
        if(m_SpriteFrame != null)
        {
            m_SpriteFrame.spriteName = string.Empty;
        }        
        if(m_SpriteFrameBG != null)
        {
            m_SpriteFrameBG.spriteName = string.Empty;
        }
        
        if (m_LabelEnchant != null)
        {
            m_LabelEnchant.text = string.Empty;
        }
        
        if (m_LableName != null)
        {
            m_LableName.text = string.Empty;
        }       
        if (m_EquipMark != null)
        {
            m_EquipMark.SetActive(false);
        }
        
        if (m_LockObj != null)
        {
            m_LockObj.SetActive(false);
        }
       
        if (m_LevelBar != null)
        {
            m_LevelBar.fillAmount = 0;
        }
        
        if (m_LabelDesc != null)
        {
            m_LabelDesc.text = string.Empty;
        }        
        if (m_LabelTurnDesc != null)
        {
            m_LabelTurnDesc.text = string.Empty;
        }

        if (m_BtnLevelBar != null)
        {
            m_BtnLevelBar.gameObject.SetActive(false);
        }

        if(m_HaveMark != null)
        {
            m_HaveMark.SetActive(false);
        }
    }
    //새로 고침
    protected virtual void Refresh()
    {
        // The basic data decides between filling the slot and blanking it with Reset. Per-player
        // data only adds equip, level and enchant details on top.
        if (m_ItemInfo != null)
        {
            if (m_SpriteIcon != null)
            {
                m_SpriteIcon.spriteName = m_ItemInfo.icon;
            }

            if (m_SpriteFrame != null)
            {
                // Sprite names are built from the grade, so a grade of 3 gives Frame_3 here and
                // Frame_3BG below.
                m_SpriteFrame.spriteName = "Frame_" + m_ItemInfo.grade;
            }

            if (m_SpriteFrameBG != null)
            {
                m_SpriteFrameBG.spriteName = "Frame_" + m_ItemInfo.grade + "BG";
            }
            
            if (m_LableName != null)
            {
                m_LableName.text = Locale.Get(m_ItemInfo.name);
            }

            if (m_EquipMark != null)
            {
                // Without per-player data the mark stays hidden. Otherwise it shows when the
                // equipped artifacts contain this id.
                m_EquipMark.SetActive((m_ItemUserInfo != null) && PlayerInfo.Instance.m_EquipedArtifacts.Contains(m_ItemUserInfo.id));
            }

            if (m_LevelBar != null)
            {
                // Level 1 maps to an empty bar and level 8 to a full one. Level 4, for example,
                // gives 3 / 7, about 0.43.
                m_LevelBar.fillAmount = (m_ItemUserInfo != null) ? ((m_ItemUserInfo.level - 1) / 7.0f) : 0.0f;
            }

            if (m_LabelDesc != null)
            {
                m_LabelDesc.text = GetDesc();
            }

            if (m_LabelTurnDesc != null)
            {
                m_LabelTurnDesc.text = GetDesc(true);
            }

            if (m_LabelEnchant != null)
            {
                string enchant = string.Empty;
                if ((m_ItemUserInfo != null) && (m_ItemUserInfo.level > 1))
                {
                    // Level 1, or no per-player data, leaves the text empty. Level 3 shows +2, and
                    // a fully enchanted item shows the localized max-level text inside a colour
                    // tag instead.
                    enchant = m_ItemUserInfo.IsFullEnchant ? "[FFD34A]" + Locale.Get("Tips_Info_MaxLevel") + "[-]" : "+" + (m_ItemUserInfo.level - 1).ToString();
                }
                m_LabelEnchant.text = enchant;
            }

            if(m_BtnLevelBar != null)
            {
                if(m_ItemUserInfo != null)
                {
                    m_BtnLevelBar.gameObject.SetActive(true);
                    // At full enchant the button stays visible but disabled, and the max marker is
                    // shown.
                    m_BtnLevelBar.enabled = !m_ItemUserInfo.IsFullEnchant;
                    m_LevelBarMax.SetActive(m_ItemUserInfo.IsFullEnchant);
                }
                else
                {
                    m_BtnLevelBar.gameObject.SetActive(false);
                }
            }

            if(m_HaveMark != null)
            {
                if(m_Item != null)
                {
                    // The held item's flag takes precedence; otherwise the flag from the basic
                    // data is used.
                    m_HaveMark.SetActive(m_Item.IsHaveType ? true : false);
                }
                else
                {
                    m_HaveMark.SetActive(m_ItemInfo.IsHaveType ? true : false);
                }               
            }
        }
        else
        {
            Reset();
        }
    }
   
    /// <summary>
    /// A held item supplies its own text and turn count. Otherwise each skill key in the ability
    /// string adds one line, filled with the value its enchantType picks. With bAddTurn, the
    /// highest activeCount among those skills becomes the turn count.
    /// </summary>
    private string GetDesc(bool bAddTurn = false, bool bNext = false)
    {
        string TurnStr = string.Empty;
        string DescStr = string.Empty;

        int  ActiveCount = 0;
       
        if (m_Item == null)
        {
            string Info = m_ItemInfo.abiliity;
            string[] InfoArray = Util.SplitForParsing(Info);

            bool bFirst = true;
            foreach (string itr in InfoArray)
            {
                if (bFirst)
                {
                    bFirst = false;
                }
                else
                {
                    DescStr += "\n";
                }

                // Each key must exist in the skill table.
                GameInfo.SkillInfo skill = GameInfo.m_SkillTable[itr];

                // Turn and None skills take no value. Any other enchantType outside Value1, Value2
                // and Time passes 0.
                if (skill.enchantType != "Turn" && skill.enchantType != "None")
                {
                    float value = 0;
                    if (skill.enchantType == "Value1")
                    {
                        value = skill.value1;
                    }
                    else if (skill.enchantType == "Value2")
                    {
                        value = skill.value2;
                    }
                    else if (skill.enchantType == "Time")
                    {
                        value = skill.time;
                    }

                    DescStr += Locale.Get(skill.desc, value);
                }
                else
                {
                    DescStr += Locale.Get(skill.desc);
                }

                if (bAddTurn && (skill.activeCount > ActiveCount))
                {
                    ActiveCount = skill.activeCount;
                }
            }
        }
        else
        {
            if (bAddTurn)
            {
                ActiveCount = m_Item.GetTurn(false);
            }

            DescStr = m_Item.GetDesc(false);
        }

        // A count of 0 adds no prefix. A count of 3 puts the localized ActiveCount text and " : 3,
        // " before the description.
        if (ActiveCount > 0)
        {
            TurnStr = Locale.Get("ActiveCount") + " : " + ActiveCount.ToString() + ", ";
        }

        return TurnStr + DescStr;
    }

    //자물쇠 활성화 비활성화
    public void SetLock(bool bLock, string LockDesc = "")
    {
        if (m_LockObj != null)
        {
            m_LockObj.SetActive(bLock);
        }

        // Unlocking only hides the lock object and keeps the last lock text.
        if((m_LableLockLevel != null) && bLock)
        {
            m_LableLockLevel.text = LockDesc;
        }
    }
   

    //유물 정보 창
    public void OnClickOpenInfo()
    {
        if(m_Item != null)
        {
            UIManager.PopupItemInfo.ShowItem(m_Item, true);
        }
    }

    //강화 버튼
    public void OnClickEnchant()
    {
        // Enchanting opens only for an item the player owns.
        if (m_Item != null && PlayerInfo.Instance.IsHaveItem(m_Item))
        {
            UI_SkillStore.Instance.OpenItemEnchant(m_Item);
        }
    }
    
    //유물 인벤 슬롯
    public void OnClickArtifactInvenSlot()
    {
        if(m_Item != null)
        {
            UIManager.PopupItemInfo.ShowItem(m_Item,false);
        }

        // A locked slot starts a purchase of the inventory slot, even right after an item's info
        // was shown above.
        if(m_LockObj.activeSelf)
        {
            UIInventoryArtifact.Instance.BuySlot();
        }
    }

}
