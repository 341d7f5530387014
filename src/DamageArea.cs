/*
 * Hurts the hero while the hero's position lies inside this area's 2D collider and no brawl,
 * stream stop, super skill, Avatar or bonus setup is active; a brawl makes a valid area remove
 * itself.
 */
using UnityEngine;

public class DamageArea : Unit {
	public bool isValid;
	public bool dotDamage = true;

	private float dotDamageTime;

	void Start () {
	}
	void Update(){
		Hero hero = GameManager.Instance.m_Hero;
		if( BrawlController.IsBrawling ){
			if( isValid ){
				Destroy(0.1f);
			}
		}
		else if (!GameManager.Instance.GameFinished && isValid && collider2D.OverlapPoint (hero.Position) 
		    && !BrawlController.IsBrawling && !StreamManager.Instance.m_bStreamStop 
		    && !SkillManager.Instance.IsSuper 
		    && !SkillManager.Instance.CheckOccupied("Avatar") 
		    && !BonusManager.IsSetup
		    ) {
			if(!dotDamage){
				Destroy(0.1f);
			}
			// Hits come at most every 0.1 s; with dotDamage off, isValid is cleared after the
			// first hit, so no more follow.
			if (dotDamageTime < Time.time ) {
				dotDamageTime = Time.time + 0.1f;
				hero.GetHit (this);
			}
		}
	}

	void Destroy(float t){
		isValid = false;
		PoolItem poolItem = GetComponent<PoolItem> ();
		if ( poolItem != null ) {
			EffectPool.Destroy( gameObject,t);
		}
	}
}//class DamageArea
