/*
 * Drives the in-game guide overlay. Each frame it scans the enemy stream for selected, live units
 * not yet inside the guide and stretches a left and a right extension sprite out to them. It also
 * shows hit/miss feedback, a weapon guide, a row of weapon icons and a heal effect. The state set
 * by SetGuideState gates SetLeftOn and SetRightOn, so side highlights only light in the Normal
 * state. Weapon icons live in three per-type maps keyed by weapon, and every add, remove or clear
 * rebuilds the flat list and re-centres the row through AlignWeaponIcons. Other scripts reach the
 * component through the static Instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuide : MonoBehaviour 
{
    /// <summary>
    /// Normal allows the left and right highlights; Miss and Hit show feedback and block those
    /// highlights until Normal is set again.
    /// </summary>
    public enum eGuideState
    {
        Normal, Miss, Hit,
    }
    /// <summary>
    /// Set in Awake to the most recently awakened guide; other scripts call the guide through it.
    /// </summary>
    public static UIGuide Instance;

    public GameObject m_Hit;
    public GameObject m_Miss;
    public GameObject m_MissGuide;
    public GameObject m_LeftOn;
    public GameObject m_RightOn;

    public GameObject m_WeaponGuide;
    public GameObject m_WeaponLeftOn;
    public GameObject m_WeaponRightOn;

    public UISprite m_ExtendLeftOn;
    public UISprite m_ExtendRightOn;

    public GameObject m_MiddleItem;
    public GameObject m_WeaponIconPrefab;

    /// <summary>
    /// Flat list rebuilt by AlignWeaponIcons from the three maps in arrow, dagger, bomb order, used
    /// only for layout.
    /// </summary>
    List<GameObject> m_WeaponIcons = new List<GameObject>();
    /// <summary>
    /// One icon per weapon per type; Dictionary.Add in AddWeaponIcon throws if the same weapon is
    /// added twice.
    /// </summary>
    Dictionary<Weapon, GameObject> m_ArrowIcons = new Dictionary<Weapon, GameObject>();
    Dictionary<Weapon, GameObject> m_DaggerIcons = new Dictionary<Weapon, GameObject>();
    Dictionary<Weapon, GameObject> m_BombIcons = new Dictionary<Weapon, GameObject>();

    eGuideState m_State = eGuideState.Normal;
    /// <summary>
    /// Set by WeaponGuide; when true, SetLeftOn and SetRightOn also toggle the weapon-specific
    /// highlights.
    /// </summary>
    bool m_bWeaponGudie = false;

    public GameObject m_Heal;
    private SpriteRenderer m_HealSprite;

    void Awake()
    {
        Instance = this;
        m_HealSprite = m_Heal.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // left ends with the candidate of smallest x and right with the largest x. Both stay null
        // when nothing qualifies, which hides the matching extension.
        Unit left = null, right = null;

        foreach (Unit unit in StreamManager.Instance.GetEnemyList())
        {
            bool isValid = false;
            Enemy enemy = unit as Enemy;
            // Weapons qualify only outside a brawl and while not attacking an enemy; other units
            // qualify unless they are an Enemy that has already thrown.
            if (unit.IsWeapon)
            {
                isValid = (BrawlController.IsBrawling == false && ((Weapon)unit).IsAttackEnemy == false)? true : false;
            }
            else 
            {
                isValid = (enemy == null || enemy.HasThrown == false)? true : false;
            }
            // A unit must also be alive, already selected and not yet inside the guide area, as
            // judged by GameManager.
            if (unit != null && unit.IsDeath == false && isValid == true && unit.AleadySelected == true && GameManager.Instance.CheckInGuide(unit) == false)
            {
                // Weapons pick a side by the sign of their distance to the hero and other units by
                // their facing. A unit flagged left feeds the right extension, and the reverse.
                bool isLeft = unit.IsWeapon ? unit.HeroDistance < 0 : unit.IsDirectionLeft;
                if (isLeft)
                {
                    if (right == null || right.Position.x < unit.Position.x)
                        right = unit;
                }
                else
                {
                    if (left == null || left.Position.x > unit.Position.x)
                        left = unit;
                }
            }
        }

        // Runs every frame, so the extensions follow units as they move and hide as soon as no
        // candidate remains.
        ExtendGuide(true, left);
        ExtendGuide(false, right);
    }

    void OnEnable()
    {
        // Re-centres the icon row and shows or hides its parent each time the guide is enabled.
        AlignWeaponIcons();
    }

    public void SetGuideState(eGuideState eState)
    {
        // 상태에 따라서 온 오프
        if (eState == eGuideState.Normal)
        {
            m_LeftOn.SetActive(false);
            m_RightOn.SetActive(false);
            m_Hit.SetActive(false);
            m_Miss.SetActive(false);
            m_MissGuide.SetActive(false);
        }
        else if(eState == eGuideState.Miss)
        {
            // Miss leaves m_Hit as it was, while Hit explicitly hides the miss marker.
            m_LeftOn.SetActive(false);
            m_RightOn.SetActive(false);
            m_Miss.SetActive(true);
            m_MissGuide.SetActive(true);
        }
        else if(eState == eGuideState.Hit)
        {
            m_LeftOn.SetActive(false);
            m_RightOn.SetActive(false);
            m_Hit.SetActive(true);
            m_Miss.SetActive(false);
            m_MissGuide.SetActive(true);
        }
        // Stored after the objects are switched so SetLeftOn and SetRightOn can refuse to light
        // highlights outside Normal.
        m_State = eState;
    }

    public void SetLeftOn(bool bActive)
    {
        // Ignored during Miss or Hit, so the feedback is not overwritten by an extension
        // highlight.
        if (m_State == eGuideState.Normal)
        {

            m_LeftOn.SetActive(bActive);
            if (m_bWeaponGudie)
                m_WeaponLeftOn.SetActive(bActive);
        }
    }
    public void SetRightOn(bool bActive)
    {
        if (m_State == eGuideState.Normal)
        {
            m_RightOn.SetActive(bActive);
            if (m_bWeaponGudie)
                m_WeaponRightOn.SetActive(bActive);
        }
    }

    public void WeaponGuide(bool bAdd)
    {
        m_bWeaponGudie = bAdd;
        m_WeaponGuide.SetActive(bAdd);

        // The guide size in GameManager switches between two fixed values depending on whether the
        // weapon guide is shown.
        GameManager.Instance.m_GuideSize = bAdd ? 3.76f : 2.48f;
    }

    /// <summary>
    /// Stretches one side's extension sprite horizontally from its own position to the unit's
    /// screen position and lights that side; a null unit hides it. Example: manualHeight 720 on a
    /// 1440-pixel-high screen gives rate 0.5, so a 200-pixel gap yields a width of 100.
    /// </summary>
    public void ExtendGuide(bool bIsLeft, Unit unit = null)
    {
        UISprite extend = bIsLeft ? m_ExtendLeftOn : m_ExtendRightOn;

        if (unit != null)
        {
            if (extend.gameObject.activeSelf == false)
                extend.gameObject.SetActive(true);

            // Converts real screen pixels to NGUI virtual units, since the UIRoot scales by
            // manualHeight.
            float rate = (float)UIRoot.list[0].manualHeight / Screen.height;
            Vector3 unitToNGUI = Util.Convert3DToNGUI(unit.Position, 0f);
            Vector2 unitToGUI = Util.ConvertNGUIToGUI(unitToNGUI);
            Vector2 extendToGUI = Util.ConvertNGUIToGUI(extend.transform.position);
            // Only the horizontal gap counts; the sprite keeps its height.
            extend.width = (int)(Util.Abs(unitToGUI.x - extendToGUI.x) * rate);
            if (bIsLeft)
                SetLeftOn(true);
            else
                SetRightOn(true);
        }
        else
        {
            if (extend.gameObject.activeSelf == true)
                extend.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only bows, daggers and bombs get an icon; any other weapon type returns with nothing
    /// changed.
    /// </summary>
    public void AddWeaponIcon(Weapon weapon)
    {
        Dictionary<Weapon, GameObject> iconMap;
        string spriteName;
        if (weapon.WeaponType == Weapon.eWeaponType.Bow)
        {
            iconMap = m_ArrowIcons;
            spriteName = "In_G_Guide_Middle_Arrow";
        }
        else if (weapon.WeaponType == Weapon.eWeaponType.Dagger)
        {
            iconMap = m_DaggerIcons;
            spriteName = "In_G_Guide_Middle_Knife";
        }
        else if (weapon.WeaponType == Weapon.eWeaponType.Bomb)
        {
            iconMap = m_BombIcons;
            spriteName = "In_G_Guide_Middle_Boom";
        }
        else
            return;

        // Icons are taken from ItemPool and handed back through ItemPool.Destroy on removal.
        GameObject weaponIcon = ItemPool.Instantiate(m_WeaponIconPrefab);
        weaponIcon.transform.parent = m_MiddleItem.transform;
        weaponIcon.transform.localScale = Vector3.one;
        UISprite sprite = weaponIcon.GetComponent<UISprite>();
        sprite.spriteName = spriteName;
        // Resizes the sprite to its atlas image after the name change.
        sprite.MakePixelPerfect();

        iconMap.Add(weapon, weaponIcon);

        AlignWeaponIcons();
    }

    /// <summary>
    /// Removing a weapon that has no icon still re-aligns the row; weapon types without a map
    /// return early.
    /// </summary>
    public void RemoveWeaponIcon(Weapon weapon)
    {
        GameObject weaponIcon = null;
        if (weapon.WeaponType == Weapon.eWeaponType.Bow)
        {
            if (m_ArrowIcons.ContainsKey(weapon))
            {
                weaponIcon = m_ArrowIcons[weapon];
                m_ArrowIcons.Remove(weapon);
            }
        }
        else if (weapon.WeaponType == Weapon.eWeaponType.Dagger)
        {
            if (m_DaggerIcons.ContainsKey(weapon))
            {
                weaponIcon = m_DaggerIcons[weapon];
                m_DaggerIcons.Remove(weapon);
            }
        }
        else if (weapon.WeaponType == Weapon.eWeaponType.Bomb)
        {
            if (m_BombIcons.ContainsKey(weapon))
            {
                weaponIcon = m_BombIcons[weapon];
                m_BombIcons.Remove(weapon);
            }
        }
        else
            return;

        if (weaponIcon != null)
            ItemPool.Destroy(weaponIcon, 0);

        AlignWeaponIcons();
    }

    /// <summary>
    /// Releases every icon before clearing the maps, because clearing first would lose the
    /// references.
    /// </summary>
    public void RemoveAllIcons()
    {
        foreach (GameObject icon in m_ArrowIcons.Values)
            ItemPool.Destroy(icon, 0);
        foreach (GameObject icon in m_DaggerIcons.Values)
            ItemPool.Destroy(icon, 0);
        foreach (GameObject icon in m_BombIcons.Values)
            ItemPool.Destroy(icon, 0);

        m_ArrowIcons.Clear();
        m_DaggerIcons.Clear();
        m_BombIcons.Clear();

        AlignWeaponIcons();
    }

    /// <summary>
    /// Lays the icons out centred on x = 0 across a 35-unit span. Example: three icons give term ≈
    /// 11.67 and start ≈ -11.67, so x = -11.67, 0, 11.67; a single icon sits at 0.
    /// </summary>
    void AlignWeaponIcons()
    {
        m_WeaponIcons.Clear();
        foreach (GameObject icon in m_ArrowIcons.Values)
            m_WeaponIcons.Add(icon);
        foreach (GameObject icon in m_DaggerIcons.Values)
            m_WeaponIcons.Add(icon);
        foreach (GameObject icon in m_BombIcons.Values)
            m_WeaponIcons.Add(icon);

        m_MiddleItem.SetActive(m_WeaponIcons.Count > 0);

        if (m_WeaponIcons.Count > 0)
        {
            float term = 35f / m_WeaponIcons.Count;
            float start = (-term) * (m_WeaponIcons.Count - 1) / 2f;
            foreach (GameObject icon in m_WeaponIcons)
            {
                Vector3 localPos = icon.transform.localPosition;
                localPos.x = start;
                // y is reset so the icons stay on one row whatever y they had before.
                localPos.y = 0;
                icon.transform.localPosition = localPos;
                start += term;
            }
        }
    }

    public void SetVisible(bool bShow)
    {
        // Hard mode outside survival, and hard survival, always hide the guide whatever bShow
        // asks.
        if ((GameMode.IsHard && !GameMode.IsSuvival) || PlayerInfo.Instance.IsHardSuvival)
        {
            bShow = false;
        }

        // A heal effect that is still playing is switched off before the guide's visibility
        // changes.
        if (m_Heal.animation.IsPlaying("Effect_Heal")) m_Heal.SetActive(false);

        this.gameObject.SetActive(bShow);
    }

    public void ShowHealSprite()
    {
        if (!m_Heal.activeInHierarchy) m_Heal.SetActive(true);
        // Playback speed is about 2, raised slightly by the last frame's unscaled time, and
        // becomes 10 while the special attack is active.
        float overAni = 2f + 2f * Time.unscaledDeltaTime;
        if (SpecialAttackManager.Instance.IsTheOneActive == true)
        {
            overAni = 10f;
        }
        UIFlyIn.Instance.Fly_In_Skills("Tips_FlyIn_Heal");

        m_Heal.animation["Effect_Heal"].speed = overAni;
        m_Heal.animation.Play("Effect_Heal");
    }
}
