/*
 * Breaks a shrub when any collider tagged Enemy enters its trigger. The collider is turned off for
 * every style. Only the Shrub style then plays a sound and removes the DropObject_List held on
 * StreamManager from DropObjManager's list. It also hides the sprite, spawns Effect_Shrub_Obj and
 * pushes it in the hero's facing direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropObject_Shrub : MonoBehaviour {

    GameObject   m_ShrubEffect;


    /// <summary>
    /// Holds the DropObject_List that is removed on a hit; it must be assigned for the Shrub style.
    /// </summary>
    public GameObject StreamManager ;

    public enum eType
    {
        None,
        Shrub,
        BigHouse,
        SmallHouse,

        HouseSupportLeft_Left,
        HouseSupportLeft_Right,

        HouseSupportRight_Left,
        HouseSupportRight_Right,
    }

    public eType m_Style;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}



    void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Enemy") {
            BoxCollider2D boxColl = gameObject.GetComponent<BoxCollider2D>();
            // For styles other than Shrub, the only effect of a hit is that the trigger stops
            // detecting.
            boxColl.enabled = false;
            if ( m_Style == eType.Shrub )
            {
                SoundManager.Instance.SoundPlay("EffectFatality", 0);
                DropObjManager.Instance.GetEffect_DropObj().Remove(this.StreamManager.GetComponent<DropObject_List>());
                SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
                sr.enabled = false;


                m_ShrubEffect = EffectManager.Instance.CreateEffect("Effect_Shrub_Obj", this.transform.position, Quaternion.identity);

                boxColl = m_ShrubEffect.GetComponent<BoxCollider2D>();
                boxColl.enabled = false;

                // This reads a 3D Rigidbody from the spawned effect, not a Rigidbody2D.
                Rigidbody m_Rigidbody = m_ShrubEffect.GetComponent<Rigidbody>();
                int signX = GameManager.Instance.m_Hero.IsDirectionLeft ? -1 : 1;
                // With the hero facing left, the force is (-100, 200, 0).
                m_Rigidbody.AddForce(new Vector3(100 * signX, 200, 0));

                Destroy(this, 3);
            }
        }

    }
}
