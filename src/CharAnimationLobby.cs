/*
 * Plays a looping training routine for the hero in the lobby, started each time the object is
 * enabled. The coroutine waits until the hero exists, plays the first intro, and then loops
 * forever between pauses and attacks.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharAnimationLobby : MonoBehaviour
{
	Character.eStyle m_style;

	private float fIdleTime = 9f;
	private float fAttackTime = 1f;

	private bool bIdleTime = true;
	private bool bAttackTime = true;

	private int iAttackIndex = 1;

    private bool bStart = true;

    Hero m_Hero { get { return GameManager.Instance == null ? null : GameManager.Instance.m_Hero; } }

    void OnEnable()
    {
        StartCoroutine(Train());
    }

    void Update()
    {

    }

    IEnumerator Train()
    {
        while (m_Hero == null)
        {
            // Polls once per frame until the GameManager and its hero are available.
            yield return 0;
        }

        m_Hero.m_AniController.SetIntroAnimation(0);
        yield return new WaitForSeconds(2f);


        while(true)
        {
            // The integer Range excludes 5, so a pause of 2–3 seconds happens one time in five;
            // otherwise the hero attacks.
            if (UnityEngine.Random.Range(0, 5) == 0)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 3f));
            }
            else
            {
                m_Hero.SetAttack(null);
                yield return new WaitForSeconds(0.1f);
                m_Hero.Attack();
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));
            }
        }
        
    }
    public void SetAttackAnimation()
	{
		// Picks one of 11 attack states, named "Attack_<style>1" through "Attack_<style>11".
		m_Hero.m_AniController.SetAttackAnimation(m_style, UnityEngine.Random.Range(0, 11));
	}

    public void playIdle(string stance = null)
    {
        if(stance != null)
        {
            // Enum.Parse throws if the stance name doesn't match an eStyle member.
            m_Hero.InitStyle((Character.eStyle)Enum.Parse(typeof(Character.eStyle), stance));
        }
    }

}
