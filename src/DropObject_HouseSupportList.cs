using UnityEngine;

/// <summary>
/// Support that can pin a unit. PinDeath turns true once a unit is pinned, and no more are taken.
/// </summary>
public class DropObject_HouseSupportList : MonoBehaviour {
	public bool PinDeath = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
