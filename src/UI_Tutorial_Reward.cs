/*
 * Shows the reward popup for the current tutorial step. Each time it is enabled it hides the three
 * result groups, clears the item slots and picks one group by TutorialUICustom's step: the start
 * skill or start artifact is looked up in the item table and drawn in slot 1, or gold and cash
 * rewards fill slots 2 and 3 and are credited when offline. NextStep hides the popup and advances
 * the tutorial flow matching the step.
 */
using UnityEngine;

public class UI_Tutorial_Reward : MonoBehaviour {

    /// <summary>
    /// Item drawn in slot 1, set from GameInfo.m_ItemTable by SetResultItem.
    /// </summary>
    public GameInfo.ItemInfo m_ItemInfo;

    public GameObject InGameEnd;
    public GameObject StanceEnd;
    public GameObject ArtifactEnd;

    public UISprite m_Item1_Icon;
    public UISprite m_Item1_IconFrame;
    public UISprite m_Item1_IconBG;
    public UILabel m_Item1_IconName;
    public UISprite m_Item2_Icon;
    public UILabel m_Item2_IconName;
    public UISprite m_Item3_Icon;
    public UILabel m_Item3_IconName;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// All groups are hidden first so only the one chosen by SetResultItem remains visible.
    /// </summary>
    void OnEnable()
    {
        InGameEnd.SetActive(false);
        StanceEnd.SetActive(false);
        ArtifactEnd.SetActive(false);
        SetResultItem();
    }

    /// <summary>
    /// Null checks let any slot stay unassigned; the background falls back to the plain lobby slot
    /// sprite instead of being cleared.
    /// </summary>
    public void Reset()
    {
        if (m_Item1_Icon != null)
        {
            m_Item1_Icon.spriteName = string.Empty;
        }
        if (m_Item1_IconFrame != null)
        {
            m_Item1_IconFrame.spriteName = string.Empty;
        }
        if (m_Item1_IconBG != null)
        {
            m_Item1_IconBG.spriteName = "Main_Lobby_Slot";
        }
        if (m_Item1_IconName != null)
        {
            m_Item1_IconName.text = string.Empty;
        }

        if (m_Item2_Icon != null)
        {
            m_Item2_Icon.spriteName = string.Empty;
        }
        if (m_Item2_IconName != null)
        {
            m_Item2_IconName.text = string.Empty;
        }

        if (m_Item3_Icon != null)
        {
            m_Item3_Icon.spriteName = string.Empty;
        }
        if (m_Item3_IconName != null)
        {
            m_Item3_IconName.text = string.Empty;
        }
    }

    /// <summary>
    /// Sprite names come from the grade, so a grade that prints as 3 gives "Frame_3" and
    /// "Frame_3BG"; the name is passed through Locale.Get as a key.
    /// </summary>
    public void ItemSet()
    {
        if (m_Item1_Icon != null)
        {
            m_Item1_Icon.spriteName = m_ItemInfo.icon;
        }
        if (m_Item1_IconFrame != null)
        {
            m_Item1_IconFrame.spriteName = "Frame_" + m_ItemInfo.grade;
        }
        if (m_Item1_IconBG != null)
        {
            m_Item1_IconBG.spriteName = "Frame_" + m_ItemInfo.grade + "BG";
        }
        if (m_Item1_IconName != null)
        {
            m_Item1_IconName.text = Locale.Get(m_ItemInfo.name);
        }
    }

    public void SetResultItem()
    {
        Reset();

        // The ReadySkill step shows the InGameEnd group and the InGameEnd step shows the StanceEnd
        // group, so each group reports the step just finished.
        if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.ReadySkill)
        {
            InGameEnd.SetActive(true);

            m_ItemInfo = GameInfo.m_ItemTable[Config.Instance.startSkill];
            ItemSet();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.InGameEnd)
        {
            StanceEnd.SetActive(true);

            UIAtlasManager.Instance.SetIconName(m_Item2_Icon, UIAtlasManager.eType.Money);
            m_Item2_IconName.text = Config.Instance.tutorial2GoldReward.ToString();

            UIAtlasManager.Instance.SetIconName(m_Item3_Icon, UIAtlasManager.eType.Cash);
            m_Item3_IconName.text = Config.Instance.tutorial2CashReward.ToString();

            // Rewards are added to the player here only when offline.
            if (PlayerInfo.Instance.IsOnLine == false)
            {
                PlayerInfo.Instance.AddCash(Config.Instance.tutorial2CashReward);
                PlayerInfo.Instance.AddMoney(Config.Instance.tutorial2GoldReward);
            }
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.ArtifactEnd)
        {
            ArtifactEnd.SetActive(true);

            m_ItemInfo = GameInfo.m_ItemTable[Config.Instance.startArtifact];
            ItemSet();
        }
    }

    /// <summary>
    /// Hides the popup, then InGameEnd and StanceEnd both continue the stance flow and ArtifactEnd
    /// the artifact flow; other steps only hide it.
    /// </summary>
    public void NextStep()
    {
        gameObject.SetActive(false);

        if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.InGameEnd)
        {
            TutorialUICustom.Instance.StanceNextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.StanceEnd)
        {
            TutorialUICustom.Instance.StanceNextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.ArtifactEnd)
        {
            TutorialUICustom.Instance.ArtifactNextStep();
        }
    }
}
