/*
 * Receives animation event calls and passes the weapon events to a Character on the grandparent,
 * or on the parent when there is no grandparent. The impact events play sounds, zoom and effects.
 * The static Instance holds whichever instance ran Start last.
 */
using UnityEngine;

public class EffectEventManager : MonoBehaviour
{   
    public static EffectEventManager Instance;
    
    Character charScript;

    private void Start() {
        Instance = this;

        // A parent must exist. When a grandparent exists it is used even if it has no Character,
        // which leaves charScript null.
        if(this.transform.parent.parent != null) {
            charScript = this.transform.parent.parent.GetComponent<Character>();
        }
        else {
            charScript = this.transform.parent.GetComponent<Character>();
        }
    }
    
    private void Update() {
    }

    /// <summary>
    /// Each weapon relay does nothing when no Character was found.
    /// </summary>
    public void CalledAnimation_WeaponSpin() {
        if (charScript != null)
            charScript.WeaponSpin();
    }

    public void CalledAnimation_WeaponSpinEnd() {
        if (charScript != null)
            charScript.WeaponSpinEnd();
    }

    public void CalledAnimation_ThrowWeapon() {
        if(charScript != null)
            charScript.ThrowingWeapon();
    }

    public void CalledAnimation_ThrowWeaponEnd()
    {
        if(charScript != null)
            charScript.ThrowingWeaponEnd();
    }

    public void CalledAnimation_MoveSound()
    {
        SoundManager.Instance.SoundPlay( "Move" , -1 );
    }

    public void CalledAnimation_DeepImpactDown()
    {
        // Turns the zoom effect off with zero values.
        TimeScaleManager.Instance.SetZoomEffect( false , 0.0f , 0 );
    }

    public void CalledAnimation_DeepImpact()
    {
        // Places the effect at the character's Position and plays two sounds in the same call.
        Vector3 effectPos = charScript.Position ;
        EffectManager.Instance.CreateEffect("Effect_DeepImpact" , effectPos ) ;

        SoundManager.Instance.SoundPlay( "boom" , -1 );
        SoundManager.Instance.SoundPlay("Finish", -1);
    }

}
