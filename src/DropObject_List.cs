/*
 * Marks a dropped obstacle with its style and, outside SmashRound and after the game starts,
 * returns it to the pool once the hero is 12 or more units away.
 */
using UnityEngine;

public class DropObject_List : MonoBehaviour {
	public enum eType
	{
		None = 0,
		DropObj,
		House,
	}
	public eType m_Style;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(GameMode.m_Mode != GameMode.eMode.SmashRound){
			if(GameManager.Instance.m_IsGameStart) {
				{
					float distance = GameManager.Instance.m_Hero.ThisTransform.localPosition.x - gameObject.transform.localPosition.x;
					if(distance < 0){
						distance *= (-1);
					}
					// Hero at 20 and object at 7 give a distance of 13, so it is removed.
					if(distance >= 12f) {
						DropObjManager.Instance.GetEffect_DropObj().Remove(gameObject.GetComponent<DropObject_List>());

						Destroy();
					}
				}
			}
		}
	}
	
	public void Destroy()
	{
		Pool.DestroyObject(gameObject, 0f);
	}
}
