/*
 * Runs a breakable prop that either drops on a chain or starts in place, then breaks when a fast
 * enemy enters its trigger. With m_Chain assigned, Update lowers the object to y 0 and spawns a
 * landing effect. It then raises the chain until it passes y 6 and hides it, and turns the
 * collider on after one second. OnTriggerEnter2D removes the object's DropObject_List from
 * DropObjManager's list and hides or swaps the sprite by m_Style. It then flings the child
 * Rigidbody2D parts in the hero's facing direction, schedules pooled destruction after three
 * seconds and plays the matching sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropObject_Obj : MonoBehaviour {

    GameObject   m_temp;


    /// <summary>
    /// These ranges set the random force given to each part on a hit; the X value is multiplied by
    /// the hero's facing sign.
    /// </summary>
    public float RigidbodyX_Min;
    public float RigidbodyY_Min;

    public float RigidbodyX_Max;
    public float RigidbodyY_Max;


    public enum eSoundType
    {
      Glass,
      Freeze,
      Barrel,
      Table,
      Crate,
      Cart,
      Rack,
      Lamp,
      Shrub
    }

    /// <summary>
    /// Picks the clip name that SoundPlay passes to SoundManager.
    /// </summary>
    public eSoundType m_SoundType;


    /// <summary>
    /// When set in the inspector, the next Update clears it and sends the child rigidbodies and
    /// force ranges to DropObjManager.Test_rigid once.
    /// </summary>
    public bool   btest;



    public enum eType
    {
        None,
        Shrub,
        Glass,
        GroundObj,
    }
    /// <summary>
    /// Shrub hides the sprite and flings the parts of the object SetShrub_Obj returns, and Glass
    /// hides the sprite and spawns frozen parts. Every other style keeps the sprite and flings this
    /// object's own child rigidbodies.
    /// </summary>
    public eType m_Style;

    DropObject_List        m_DropObjectList;
    SpriteRenderer         m_SR;
    Rigidbody2D            m_rigidbody;
    BoxCollider2D          m_BoxCollider;
    /// <summary>
    /// Set on each hit: -1 when the hero faces left, otherwise 1.
    /// </summary>
    int                    iSignX;

    /// <summary>
    /// Counts down the seconds after landing before the collider turns on; it is never reset, so
    /// the delay runs only once.
    /// </summary>
    private float          fDelayTime    = 1.0f;
    private bool           IsStart;
    public GameObject      m_Chain;
     /// <summary>
     /// True while a chained object is still falling; cleared on landing.
     /// </summary>
     bool                  IsMove   = true;
    private bool           IsMoveChain;
    /// <summary>
    /// Units per second: the object falls at 10 and the chain rises at 5.
    /// </summary>
    private float          m_MoveDownSpeed = 10.0f;
    private float          m_MoveUpSpeed   = 5.0f;
    
    private float          m_EffectScaleSize = 1.0f;

    // Use this for initialization
    void Start() {

        // A chained object starts with its collider off, so it can't be hit while falling; an
        // unchained one can be hit at once.
        m_BoxCollider = GetComponent<BoxCollider2D>();
        m_BoxCollider.enabled = m_Chain == null;
    }

    // Update is called once per frame
    void Update() {


        if (m_Chain != null)
        {
            if (IsMove)
            {
                // At 60 frames per second deltaTime is about 0.0167, so the object drops about
                // 0.17 units per frame.
                float PosY = transform.position.y - Time.deltaTime * m_MoveDownSpeed;
                transform.position = new Vector2(transform.position.x, PosY);

                // On passing y 0 the object snaps to exactly 0 to remove overshoot, and the chain
                // climb and collider delay start in the same frame.
                if (transform.position.y < 0)
                {
                    IsMove          = false;
                    IsMoveChain     = true;
                    IsStart         = true;
                    transform.position = new Vector2(transform.position.x, 0);

                    EffectManager.Instance.SetEffectDropObj(
                        new Vector2(transform.position.x, 0) , 
                        m_EffectScaleSize);

                }
            }

            if (IsStart)
            {
                // With fDelayTime at 1.0, the collider turns on in the first frame after a full
                // second has passed since landing.
                fDelayTime -= Time.deltaTime;

                if (fDelayTime < 0)
                {
                    IsStart = false;
                    m_BoxCollider.enabled = true;
                }

            }


            if (IsMoveChain)
            {
                float PosY = m_Chain.transform.position.y  + Time.deltaTime * m_MoveUpSpeed;
                m_Chain.transform.position = new Vector2(m_Chain.transform.position.x, PosY);

                // Once the chain is above y 6 it is deactivated and IsMoveChain stays false, so
                // the climb happens only once.
                if (m_Chain.transform.position.y > 6)
                {
                    IsMoveChain = false;
                    m_Chain.SetActive( false );
                }
            }
        
        
        }


        if (btest) {
            btest = false;
            DropObjManager.Instance.Test_rigid(GetComponentsInChildren<Rigidbody2D>() , RigidbodyX_Min , RigidbodyX_Max , RigidbodyY_Min , RigidbodyY_Max );
        }
    }

    public void SoundPlay() {

        string sName = string.Empty;

        // Each eSoundType has its own case; the -1 argument is passed to SoundManager unchanged.
        switch (m_SoundType )
        {

            case eSoundType.Glass:
                sName = "glass";
                break;

            case eSoundType.Freeze:
                sName = "ice_break";
                break;

            case eSoundType.Barrel:
                sName = "barrel";
                break;

            case eSoundType.Table :
                sName = "table";
                break;

            case eSoundType.Crate:
                sName = "crate";
                break;

            case eSoundType.Cart:
                sName = "cart";
                break;

            case eSoundType.Rack:
                sName = "rack";
                break;

            case eSoundType.Lamp:
                sName = "lamp";
                break;

            case eSoundType.Shrub:
                sName = "shrub";
                break;
        }

        SoundManager.Instance.SoundPlay(sName, -1);

    }


    void OnTriggerEnter2D(Collider2D col) {
        
        // The collider needs both an Enemy component and the Enemy tag.
        Enemy enemy = col.GetComponent<Enemy>() ;

        if ( enemy != null )
        {
            if (col.tag == "Enemy") {
                // Only enemies moving at speed 2 or more break the prop, and never while the bonus
                // is being set up or is active, or while IsTheOneActive is set.
                if (col.rigidbody2D.velocity.magnitude >= 2.0f && BonusManager.IsSetup == false && BonusManager.IsActive == false && !SpecialAttackManager.Instance.IsTheOneActive) {

                    // Disabled first, so that later trigger contacts don't break the same prop
                    // again.
                    this.m_BoxCollider.enabled = false;

                    m_DropObjectList = gameObject.GetComponent<DropObject_List>();
                    // Removes this prop's entry from DropObjManager's list.
                    DropObjManager.Instance.GetEffect_DropObj().Remove(m_DropObjectList);

                    GameObject effect = this.gameObject;
                    if (m_Style == eType.Shrub || m_Style == eType.Glass) {
                        if (m_Style == eType.Shrub) {
                            m_SR = this.gameObject.GetComponent<SpriteRenderer>();
                            m_SR.enabled = false;
                            effect = DropObjManager.Instance.SetShrub_Obj(this.transform.position);
                        }
                        else {
                            m_SR = this.gameObject.GetComponent<SpriteRenderer>();
                            m_SR.enabled = false;
                            float effectEuler = enemy.IsDirectionLeft ? -180 : 0;
                            EffectManager.Instance.SetEffectFrozen_parts(this.transform.position , effectEuler);
                        }
            
                        // The hidden object is handed to Pool.DestroyObject with a three-second
                        // delay.
                        Pool.DestroyObject(this.gameObject , 3.0f);
                    }

                    Rigidbody2D[] rigidbodies = effect.GetComponentsInChildren<Rigidbody2D>();
                    // The horizontal sign follows the hero's facing, not the enemy's.
                    iSignX = GameManager.Instance.m_Hero.IsDirectionLeft ? -1 : 1;
                    for (int i = 0; i < rigidbodies.Length; i++) {
                        // Each part is made non-kinematic so that the force below moves it.
                        rigidbodies[i].interpolation = RigidbodyInterpolation2D.Extrapolate;
                        rigidbodies[i].isKinematic = false;

                        Transform trans = rigidbodies[i].transform;

                        // The force lands at a point up to 0.1 units from the part's position,
                        // which adds spin. For example, an X range of 100 to 200 with the hero
                        // facing left gives an X force between -100 and -200.
                        rigidbodies[i].AddForceAtPosition(new Vector3(Random.Range(RigidbodyX_Min, RigidbodyX_Max) * iSignX, Random.Range(RigidbodyY_Min, RigidbodyY_Max), 0.0f), trans.position + Random.insideUnitSphere * 0.1f);

                        
                    }

                    Pool.DestroyObject(effect, 3.0f);

                    //count
                    if (GameMode.m_Mode == global::GameMode.eMode.SmashRound && GameManager.Instance.GameWin == false)
                        GameManager.Instance.AddKillCount();

                    SoundPlay();
                }
            }
        
        }
    
    }
}
