// Stand-in for Unity's Input: keys, mouse buttons and pointer position as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysPrev = new HashSet<KeyCode>(), s_KeysFrame = new HashSet<KeyCode>();
		static bool[] s_Buttons = new bool[3], s_ButtonsPrev = new bool[3], s_ButtonsFrame = new bool[3];

		public static Vector3 mousePosition { get; private set; }

		// Host side: the state from now on; the Down/Up edges show in the next frame.
		public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
		public static void SetMouseButton(int button, bool down) { s_Buttons[button] = down; }
		public static void SetMousePosition(Vector3 p) { mousePosition = p; }

		public static bool GetKeyUp(KeyCode key) { return !s_KeysFrame.Contains(key) && s_KeysPrev.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_ButtonsFrame[button] && !s_ButtonsPrev[button]; }

		internal static void NextFrame()
		{
			s_KeysPrev = s_KeysFrame;
			s_KeysFrame = new HashSet<KeyCode>(s_Keys);
			s_ButtonsPrev = s_ButtonsFrame;
			s_ButtonsFrame = (bool[])s_Buttons.Clone();
		}
		internal static void Reset()
		{
			s_Keys.Clear(); s_KeysPrev.Clear(); s_KeysFrame.Clear();
			s_Buttons = new bool[3]; s_ButtonsPrev = new bool[3]; s_ButtonsFrame = new bool[3];
			mousePosition = Vector3.zero;
		}
	}
}
