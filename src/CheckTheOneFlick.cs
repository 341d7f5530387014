using UnityEngine;

public class CheckTheOneFlick : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrag()
	{
        // StartTheOne is called once the touch has moved up by more than a tenth of the screen
        // height in total.
        if (UICamera.currentTouch.totalDelta.y > (Screen.height * 0.1f))
        {
            UIUnitController.Instance.StartTheOne();
        }
    }
}
