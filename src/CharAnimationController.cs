/*
 * Drives a character's Animator by building state names from enums and indices and playing them
 * through PlayAnimation. The Animator in the children and the Character on this object are found
 * on first use and then cached. PlayAnimation does nothing for the hero during a super, and stops
 * any weapon spin. Each frame, Update falls back to the style idle when layer 0 has no clip or is
 * in an "AttackEnd_" clip. SetHeroBlack tints the hero black for hit, block, dodge and victory,
 * and white on that fallback, but only for LightSword and Nunchaku styles.
 */
using UnityEngine;
using System.Collections;

public class CharAnimationController : MonoBehaviour
{
    private Animator m_Animator = null;
    private Character m_Character = null;

    private Character MyChar
    {
        get
        {
            // Lazy lookup; the result stays cached after the first successful find.
            if (m_Character == null)
            {
                m_Character = GetComponent<Character>();
            }

            return m_Character;
        }
    }

    private Animator MyAnimator
    {
        get
        {
            if (m_Animator == null)
            {
                m_Animator = GetComponentInChildren<Animator>();
            }

            return m_Animator;
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
		bool bForce = false;

		AnimationInfo[] animInfos = MyAnimator.GetCurrentAnimationClipState(0);

		// An empty clip list counts as finished, so the character is returned to idle.
		if( animInfos.Length == 0 )
			bForce = true;
		else
		{
			foreach( AnimationInfo info in animInfos )
			{
				if( info.clip != null && info.clip.name.Contains("AttackEnd_") )
				{
					bForce = true;
					break;
				}
			}
		}

		if( bForce )
		{
			SetHeroBlack(false);
			// Runs on every frame the condition holds, not just once.
			SetStyleIdleAnimation(MyChar.AttackStyle, MyChar.IsEnemy);
		}
    }

    IEnumerator BonusModeColorSet()
    {
        yield return new WaitForEndOfFrame();
        m_Character.GetRenderer.color = Color.white;
    }

    public void PlayAnimation(string aniName)
    {
        // The hero's animation is locked while a super is active.
        if (SkillManager.Instance.IsSuper && MyChar.IsHero)
            return;

        if (MyChar.CurWeapon != null)
        {
            MyChar.CurWeapon.Spin(false);
        }

        if(MyChar.IsEnemy)
        {
            Enemy e = MyChar as Enemy;

            // Angels are only expected to run or die; any other request is logged but still
            // played.
            if(e.IsAngel && aniName != "Worker_Run" && aniName != "DeathNpc")
            {
                Util.DebugLog( "What happened Angel : " + aniName);
            }
        }

		MyAnimator.Play(aniName);
    }

    public void SetStyleIdleAnimation(Character.eStyle eStyle, bool bIsEnemy = false )
    {
        if(MyChar.IsEnemy)
        {
            Enemy e = MyChar as Enemy;

            // Angels never switch to a style idle.
            if(e.IsAngel)
                return;
        }

        // Dead characters and any active fatality leave the current animation untouched.
        if (MyChar.Life > 0f && GameManager.Instance.m_Hero.m_IsFatalityActive == false)
        {
            if (MyChar.CurWeapon != null && MyChar.CurWeapon.IsThrowWeapon == true)
            {
                if (MyChar.CurWeapon.WeaponType == Weapon.eWeaponType.Bow)
                {
                    SetIdleAnimation(Character.eIdleType.Idle_Bow);
                }
                else
                {
                    SetIdleAnimation(Character.eIdleType.Idle_Throw);
                }
            }
            else
            {
                // Example: the hero in a given style plays "Idle_<style>", and an enemy plays
                // "Idle_<style>_Enemy".
                string szTemp = "Idle_" + eStyle.ToString();

                if(bIsEnemy)
                {
                    szTemp += "_Enemy";
                }

                PlayAnimation(szTemp);

                if(bIsEnemy == false)
                {
                    SoundManager.Instance.SoundPlay("Move");
                }
            }
        }
    }

    public void SetIdleAnimation(Character.eIdleType eType)
    {
        string temp = eType.ToString();
        if(MyChar.IsEnemy)
        {
            Enemy e = MyChar as Enemy;
            if(e.IsAngel)
            {
                // Angel enemies always play the run state, whatever idle type is requested.
                temp = "Worker_Run";
            }
        }

        PlayAnimation(temp);
    }

    public void SetPreAttackAnimation(Character.eStyle eStyle, int index)
    {
        // Index is zero-based, so index 0 plays state number 1.
        PlayAnimation("PreAttack_" + eStyle.ToString() + (index + 1).ToString());
    }

    public void SetRunAnimation()
    {
        SetIdleAnimation(Character.eIdleType.Fast_Run);
    }

    public void SetAttackAnimation(Character.eStyle eStyle, int index)
    {
        PlayAnimation("Attack_" + eStyle.ToString() + (index + 1).ToString());
    }

    public void SetHitAnimation(int type, int index)
    {
        SetHeroBlack(true);
        // Four hit states per type: type 1, index 2 plays "Hit7".
        PlayAnimation("Hit" + (type * 4 + index + 1));
    }

    public void SetBlockAnimation(int type, int index)
    {
        SetHeroBlack(true);
        // Type 0 picks the "u" set and any other type the "d" set: type 0, index 0 plays
        // "Blocku1".
        string temp = (type == 0) ? "u" : "d";
        PlayAnimation( "Block" + temp + (index + 1) );
    }

    public void SetDodgeAnimation(Character.eDodgeType eType)
    {
        SetHeroBlack(true);
        PlayAnimation(eType.ToString());
    }

    public void SetDeathAnimation(int iDeath)
    {
        PlayAnimation("DeathStandard" + (iDeath + 1));
    }

    public void SetDeathSubAnimation(int iDeath)
    {
        PlayAnimation("DeathStandard_Sub" + (iDeath + 1));
    }

    public void SetPickupAnimation(Weapon.eWeaponType eType)
    {
        PlayAnimation("Pickup" + eType.ToString());
    }

    void SetHeroBlack(bool black)
    {
        if (MyChar.AttackStyle == Character.eStyle.LightSword || MyChar.AttackStyle == Character.eStyle.Nunchaku)
        {
            GameManager.Instance.m_Hero.CurColor = black ? Color.black : Color.white;
        }
    }

    public void Victory()
    {
        SetHeroBlack(true);
        PlayAnimation("Victory");
    }

    public void SetThrowAnimation(Weapon.eWeaponType eType)
    {
		string szTemp = (eType == Weapon.eWeaponType.Bow)? "BowFlag" : "ThrowFlag";
		// Sets an Animator bool rather than playing a state, so the controller's transitions
		// decide the timing.
		MyAnimator.SetBool(szTemp, true);
    }

    public void SetXYAnimation(int iIndex, bool bIsAttack = false)
    {
		string szTemp = (bIsAttack)? "XY" : "YX";
		PlayAnimation(szTemp + iIndex.ToString() );
    }

	public void SetEnvAnimation(int iIndex)
	{
		string szTemp = "Attack_VEnv_";
		// Indices below 7 use the box set and others the pillar set: 3 gives "Attack_VEnv_Box3", 7
		// gives "Attack_VEnv_Pillar7".
		if(iIndex < 7)
		{
			szTemp += "Box";
		}
		else
		{
			szTemp += "Pillar";
		}

		PlayAnimation(szTemp + iIndex.ToString());
	}

    public void SetIntroAnimation( int index )
    {
        PlayAnimation( "Intro" + index.ToString() );
    }

    public void SetFatalityAnimation(Character.eFatalityType eType, bool bAttack = false, string iNum = null)
    {
        // A null iNum adds nothing, so the name ends at the fatality type.
        string szTemp = "Fatality_" + ((bAttack)? "Attack_" : "Death_") + eType.ToString() + iNum;
        PlayAnimation(szTemp);
    }

    public void SetSplitAnimation(int index)
    {
        PlayAnimation("Split" + index.ToString() );
    }

	public void SetSuperAnimation(int index)
	{
		MyAnimator.SetTrigger("SuperFlag");
		MyAnimator.SetInteger("SuperIndex", index);
	}

	public void SetSuperAnimationStop()
	{
		// Sets the index to -1, which the Animator controller reads to end the super.
		MyAnimator.SetInteger("SuperIndex", -1);
	}

    void OnDespawned()
    {
    
    }

    public void SetActiveAnimation(bool bSet)
    {
        MyAnimator.enabled = bSet;
    }
}
