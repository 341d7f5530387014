/*
 * Keeps an NGUI panel over an Enemy, showing its background, a selection glow and a column of life
 * markers. SetOwner binds the enemy and builds the markers through InitLifePanel. Each Update
 * moves the panel to the enemy's screen position and calls UpdateLifePanel. That method switches
 * layouts when the enemy becomes weakened, drops one marker per frame as life falls, and hands the
 * panel to ItemPool.Destroy once the enemy is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEnemyPanel : MonoBehaviour
{
	public UISprite m_PanelBG;
    public GameObject m_PanelGlow;
    public UISprite m_BrawlerBG;
    public UISprite m_HealerBG;
	private Enemy m_Owner;
	public List<GameObject> m_Lifes;

	private int m_Life;

	private bool m_bIsBonus;
	public GameObject m_LifePanel;

	private UIPanel m_UIPanel;
	/// <summary>
	/// The UIPanel is looked up on first use and cached.
	/// </summary>
	private UIPanel MyUIPanel{ get{if(m_UIPanel == null) m_UIPanel = GetComponent<UIPanel>(); return m_UIPanel;} }

	void Start ()
	{
	}
	
	void Update ()
	{
		if (m_Owner != null) 
		{
			Vector3 curPos = Util.Convert3DToNGUI (m_Owner.Position);
			transform.position = curPos;

			UpdateLifePanel ();

			if(m_Owner.IsSpecter)
			{
				// Specter enemies fade the whole panel using their own color alpha.
				MyUIPanel.alpha = m_Owner.CurColor.a;
			}
		}
		else
			Destroy ();
	}

    public void SetOwner(Enemy enemy)
    {
        m_Owner = enemy;
		InitLifePanel ();
    }
	
	void Destroy()
	{
		ItemPool.Destroy (gameObject);
	}

	IEnumerator BgBroken()
	{
		// Swaps to the "_02" background sprite, then hands the panel to ItemPool after 0.1
		// seconds.
		m_PanelBG.spriteName = m_Owner.IsDirectionLeft ? "In_G_Guide_H_P_Red_02" : "In_G_Guide_H_P_Blue_02";
		yield return new WaitForSeconds (0.1f);
		ItemPool.Destroy (gameObject);
	}

	void InitLifePanel()
	{
		{
			MyUIPanel.alpha = 1f;
			
			m_bIsBonus = false;
			m_LifePanel.SetActive(!m_bIsBonus);
			
			for (int i = 0; i < m_Lifes.Count; ++i) 
			{
				m_Lifes[i].SetActive(false);
			}
		}
		
		if (m_Owner != null) 
		{
			if(m_Owner.IsBrawler)
			{
				m_PanelBG.gameObject.SetActive(false);
                m_PanelGlow.SetActive(m_Owner.AleadySelected);
                m_BrawlerBG.gameObject.SetActive(true);
                m_HealerBG.gameObject.SetActive(false);
                // Brawlers and healers show their own background with a single life and no
                // markers.
                m_Life = 1;
			}
            else if (m_Owner.IsHealer)
            {
                m_PanelBG.gameObject.SetActive(false);
                m_PanelGlow.SetActive(m_Owner.AleadySelected);
                m_BrawlerBG.gameObject.SetActive(false);
                m_HealerBG.gameObject.SetActive(true);
                m_Life = 1;
            }
			else
			{
				SetPanelImage();
                m_BrawlerBG.gameObject.SetActive(false);
                m_HealerBG.gameObject.SetActive(false);
                {
                    m_Life = (int)m_Owner.Life;

                    if (m_Life > 1)
                    {
                        // currentDir is 0 for a left-facing owner and 1 otherwise, and the markers
                        // stack downward 19 units apart.
                        int currentDir = m_Owner.IsDirectionLeft ? 0 : 1;

                        for (int i = 0; i < m_Lifes.Count; ++i)
                        {
                            if (i < m_Life)
                            {
                                m_Lifes[i].SetActive(true);
                                UISprite target = m_Lifes[i].GetComponent<UISprite>();

                                target.transform.localScale = Vector3.one;
                                target.transform.localPosition = Vector3.zero;

                                Vector3 targetPos = target.transform.localPosition;
                                targetPos.y = -19 * i;
                                target.transform.localPosition = targetPos;

                                // Each marker reads Command backwards. With m_Life 3, i 0 checks
                                // Command[1], i 1 checks Command[0], and i 2 gets -1 so it never
                                // turns. A 'D' picks a Mark sprite and flips currentDir for the
                                // later markers. directionKind 0 to 3 maps to R_Arrow, R_Mark,
                                // L_Arrow and L_Mark. So a left-facing owner whose Command[1]
                                // alone is 'D' gets R_Mark, L_Arrow, L_Arrow.
                                int infoIndex = m_Life - 1 - (i + 1);
                                bool isNextChangeDir = (infoIndex >= 0 && m_Owner.Command[infoIndex] == 'D' ? true : false);

                                int directionKind = isNextChangeDir ? currentDir * 2 + 1 : currentDir * 2;
                                string str = directionKind == 0 ? "R_Arrow" : directionKind == 1 ? "R_Mark" : directionKind == 2 ? "L_Arrow" : "L_Mark";
                                target.spriteName = "In_G_combat_" + str;
                                currentDir = isNextChangeDir ? (currentDir + 1) % 2 : currentDir;
                            }
                        }
                    }
                }
			}
		}
	}
	
	void UpdateLifePanel()
	{
		// Healers ignore the weakened state. For other enemies, a change in IsWeaken either shows
		// the plain panel with the markers hidden or rebuilds everything through InitLifePanel.
		if (m_Owner.IsWeaken != m_bIsBonus && !m_Owner.IsHealer) 
		{
			m_bIsBonus = m_Owner.IsWeaken;
			if(m_bIsBonus)
			{
				SetPanelImage();
                m_BrawlerBG.gameObject.SetActive(false);
                m_HealerBG.gameObject.SetActive(false);
			}
			else
				InitLifePanel();
			
			m_LifePanel.SetActive(!m_bIsBonus);
		}
		
		if (m_Owner != null) 
		{
			if(!m_bIsBonus)
			{
				if(m_Owner.IsBrawler)
				{
					if(BrawlController.IsBrawling && BrawlController.Instance.Brawler == m_Owner)
					{
						// The brawler currently fighting is counted as having no lives left, which
						// lets the boss check below remove its panel.
						m_Life = 0;
					}
				}
				else
				{
					SetPanelImage();
					
					// Only the first active marker is removed per call, so losing several lives
					// catches up over later frames while m_Life still differs. The remaining
					// active markers move up to close the gap.
					if(m_Life != m_Owner.Life && m_Lifes.Count > 0)
					{
						bool isFirstLife = true;
						int currentIndex = 0;
						
						foreach(GameObject target in m_Lifes)
						{				
							if(target.activeSelf)
							{
								if(isFirstLife)
								{
									m_Life--;
									target.SetActive(false);
									isFirstLife = false;
								}
								else
								{
									Vector3 targetPos = target.transform.localPosition;
									targetPos.y = -19 * currentIndex++;
									target.transform.localPosition = targetPos;
								}
							}
						}
					}
				}
			}
			
			// Because && binds before ||, m_Life 0 removes the panel only while a boss is active.
			if (m_Owner.Life == 0 || !m_Owner.gameObject.activeSelf || BossManager.IsActive && m_Life == 0)
			{
                Destroy();
            }
        }
	}

	void SetPanelImage()
	{
		m_PanelBG.gameObject.SetActive(true);
		string bgName = m_Owner.IsDirectionLeft ? "In_G_Guide_H_P_Red" : "In_G_Guide_H_P_Blue";
        
		if(!m_Owner.AleadySelected)
		{
			// Owners that are not yet selected get the grey variant of the red or blue background.
			bgName += "Grey";
		}
		m_PanelBG.spriteName = bgName;
        m_PanelGlow.SetActive(m_Owner.AleadySelected);
    }
}
