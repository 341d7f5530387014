/*
 * Makes a house support breakable: its trigger stays off for 10 seconds, then an enemy hitting it
 * fast enough knocks it apart. Breaking it releases a pinned child enemy and removes the support
 * from DropObjManager's house support list. It also throws the support's rigidbodies toward the
 * hero's facing side and returns it to the pool after 3 seconds.
 */
using UnityEngine;

public class DropObject_HouseSupport : MonoBehaviour {
	//捏滲(餌塭眄) 賅萄橾 陽
	private GameObject m_temp;


	public GameObject m_BigHouse;

	private bool IsStart = true;
	private float fDelayTime = 10;

	private bool IsDestory_obj = false;

	public enum eType
	{
		None = 0,
		HouseSupportLeft_Left,
		HouseSupportLeft_Right,
		HouseSupportRight_Left,
		HouseSupportRight_Right,
	}
	public eType m_Style;

	private Rigidbody2D m_rigidbody;
	private BoxCollider2D m_BoxCollider;

	void Start () {
		m_BoxCollider = GetComponent<BoxCollider2D>();
		m_BoxCollider.enabled = false;
	}

	public bool btest = false;
	/// <summary>
	/// The delay counts down by scaled frame time, and the collider is enabled once it drops below
	/// 0.
	/// </summary>
	void Update () {
		if(IsStart) {
			fDelayTime -= Time.deltaTime;
			if(fDelayTime < 0) {
				IsStart = false;
				m_BoxCollider.enabled = true;
			}
		}

		// Setting btest fires a single test burst through DropObjManager.Test_rigid, then clears
		// itself.
		if(btest) {
			btest = false;
			DropObjManager.Instance.Test_rigid(GetComponentsInChildren<Rigidbody2D>(), RigidbodyX_Min, RigidbodyX_Max, RigidbodyY_Min, RigidbodyY_Max);
		}
	}

	private int iSignX = 0;

	//譆模 だ蜚 蝶偃萄塭
	//Position 曖 瑯嬪蛤 嬪纂 鳶璽 塽 審掖
	//u困纔醞檜橫絳蟀
	public float RigidbodyX_Min;
	public float RigidbodyY_Min;
	public float RigidbodyX_Max;
	public float RigidbodyY_Max;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Enemy") {
			// Only enemies moving at 5 units per second or more, outside bonus and TheOne phases,
			// can break the support.
			if(col.rigidbody2D.velocity.magnitude >= 5f) {
				if(BonusManager.IsSetup == false && BonusManager.IsActive == false) {
					if(SpecialAttackManager.Instance.IsTheOneActive == false) {
						Enemy enemy = col.GetComponent<Enemy>();
						if(enemy.m_DeathType == Character.eDeathType.Type1 && enemy.IsWeapon == false){
							int ran = Random.Range(0,6);
							if(ran == 0){
								IsDestory_obj = true;
							}
						}else if(enemy.m_DeathType == Character.eDeathType.Pin || enemy.m_DeathType == Character.eDeathType.XY4) {
							IsDestory_obj = false;
						}else{
							int ran = Random.Range(0,3);
							if(ran == 0){
								IsDestory_obj = true;
							}
						}
						IsDestory_obj = true;
						if(IsDestory_obj) {
							// Disabling the collider first keeps later contacts from breaking it
							// again. Removing the list entry stops IsDropObjDeath from pinning new
							// units here.
							m_BoxCollider.enabled = false;
							
							Enemy[] childEnemies = gameObject.GetComponentsInChildren<Enemy>();
							for(int i = 0; i < childEnemies.Length; i++) {
								if(childEnemies[i] != null) {
									childEnemies[i].ThisTransform.parent = null;
									childEnemies[i].DeathPin();
									break;
								}
							}
							SoundManager.Instance.SoundPlay("EffectFatality", 1);
							
							DropObjManager.Instance.GetEffect_DropObj_HouseSupport().Remove(gameObject.GetComponent<DropObject_HouseSupportList>());
							EffectRigidbody2D();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Example: with an X range of 100 to 200 and the hero facing left, each piece gets an x force
	/// between -200 and -100. Integer Random.Range(-1,5) gives sorting orders from -1 to 4.
	/// </summary>
	public void EffectRigidbody2D()
	{
		Rigidbody2D[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody2D>();
		iSignX = ((m_Hero.IsDirectionLeft == true) ? -1 : 1);

		for(int i = 0; i < rigidbodies.Length; i++) {
			rigidbodies[i].interpolation = RigidbodyInterpolation2D.Extrapolate;
			rigidbodies[i].isKinematic = false;
			rigidbodies[i].AddForceAtPosition(new Vector3(Random.Range(RigidbodyX_Min,RigidbodyX_Max) * iSignX, Random.Range(RigidbodyY_Min, RigidbodyY_Max), 0), rigidbodies[i].transform.position);
		}

		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		for(int i=0;i<renderers.Length;i++){
			renderers[i].sortingLayerName = "Character";
			renderers[i].sortingOrder = Random.Range(-1,5);
		}
		Pool.DestroyObject(gameObject, 3f);
	}

	public Hero m_Hero{
		get{
			return GameManager.Instance.m_Hero;
		}
	}
}
