// Stand-in for NGUI's UIFont (a bitmap font; nothing is drawn here).
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public int size = 16;
}
