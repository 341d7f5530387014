using UnityEngine;

// 로비 튜토리얼에서 스킬창 보여줄때 사용하는 스크립트.
public class AutoFlow : MonoBehaviour {

	UIScrollView scrollView;
    public float speed = 1f;

	// Use this for initialization
	void Start () {
		scrollView = GetComponent<UIScrollView>();
		
		if (scrollView != null)
			scrollView.movement = UIScrollView.Movement.Vertical;
	}

	// Update is called once per frame
	void Update () {
		if (scrollView.shouldMoveVertically)
		{
			// PingPong sweeps the drag amount from 0 to 1 and back. With speed 1 a sweep takes two
			// seconds, and a larger speed slows it.
			float f = Mathf.PingPong(Time.time / this.speed * 0.5f, 1.0f);
			scrollView.SetDragAmount(0f, f , false);
		}
		else 
		{
			scrollView.SetDragAmount(0f, 0f, false);
		}
	}
}
