using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Host
{
	// Does Unity's part: loads the scenes from the table, runs the frames at a fixed step, and carries out what a player does.
	public class GameHost
	{
		public const float Step = 1f / 30f;
		public bool RealTime = true;
		readonly TextWriter m_Out;

		public GameHost(TextWriter output)
		{
			m_Out = output;
			Engine.SceneBuilder = Scenes.Build;
		}

		public void Start(string scene = Scenes.Boot)
		{
			Engine.LoadScene(scene);
			Frame();
		}

		public void Frame()
		{
			if (!RealTime)
				SpinWait.SpinUntil(() => WWW.Pending == 0, 10000); // off the real clock, an HTTP round trip takes no game time
			Engine.Step(Step);
			if (RealTime)
				Thread.Sleep((int)(Step * 1000));
			else
				Thread.Sleep(1);
		}

		public void Wait(float seconds)
		{
			for (float t = 0f; t < seconds && !Engine.QuitRequested; t += Step)
				Frame();
		}

		// Runs frames until the condition holds or the seconds have passed; true when it held.
		public bool WaitUntil(Func<bool> condition, float seconds)
		{
			for (float t = 0f; t < seconds; t += Step)
			{
				if (condition())
					return true;
				Frame();
			}
			return condition();
		}

		// NAME, or NAME[N] for the N-th active one (a row of a list), counting from 1.
		public static GameObject Find(string name)
		{
			int n = Nth(ref name);
			return Engine.Objects.Where(go => go.activeInHierarchy && go.name == name).Skip(n - 1).FirstOrDefault()
				?? (n == 1 ? Engine.Objects.FirstOrDefault(go => go.name == name) : null);
		}

		static int Nth(ref string name)
		{
			int open = name.LastIndexOf('[');
			if (open < 0 || !name.EndsWith("]"))
				return 1;
			int n = int.Parse(name.Substring(open + 1, name.Length - open - 2), CultureInfo.InvariantCulture);
			name = name.Substring(0, open);
			return n;
		}

		static T Widget<T>(string name) where T : Component
		{
			GameObject go = Find(name);
			if (go == null)
				throw new ArgumentException("no object " + name);
			return go.GetComponent<T>() ?? go.GetComponentInChildren<T>();
		}

		public static object Call(string target, params string[] args)
		{
			int dot = target.LastIndexOf('.');
			string className = target.Substring(0, dot);
			int n = Nth(ref className);
			Type type = SceneBuilder.FindType(className);
			string methodName = target.Substring(dot + 1);
			// A callback the player has no way to pass is left out.
			Func<ParameterInfo, bool> required = p => !p.IsOptional && !typeof(Delegate).IsAssignableFrom(p.ParameterType);
			MethodInfo method = type?.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(required) <= args.Length && m.GetParameters().Length >= args.Length);
			if (method == null)
				throw new ArgumentException("no handler " + target);
			object instance = null;
			if (!method.IsStatic && typeof(Component).IsAssignableFrom(type))
			{
				instance = Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent(type)).Where(c => c != null).Skip(n - 1).FirstOrDefault()
					?? (n == 1 ? Engine.Objects.Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null) : null);
				if (instance == null)
					throw new ArgumentException("no " + type.Name + " in the scene");
			}
			else if (!method.IsStatic)
			{
				// A plain class of the game's, reached through its static Instance.
				instance = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public)?.GetValue(null);
				if (instance == null)
					throw new ArgumentException("no " + type.Name + ".Instance");
			}
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				Type p = parameters[i].ParameterType;
				if (i >= args.Length)
					values[i] = parameters[i].IsOptional ? parameters[i].DefaultValue : null;
				else
					values[i] = p.IsEnum ? Enum.Parse(p, args[i]) : Convert.ChangeType(args[i], p, CultureInfo.InvariantCulture);
			}
			return method.Invoke(instance, values);
		}

		public void Tap(bool left)
		{
			Input.SetMousePosition(new Vector3(left ? Screen.width * 0.25f : Screen.width * 0.75f, Screen.height * 0.5f, 0f));
			Input.SetMouseButton(0, true);
			Frame();
			Input.SetMouseButton(0, false);
			Frame();
		}

		public void Key(KeyCode key)
		{
			Input.SetKey(key, true);
			Frame();
			Input.SetKey(key, false);
			Frame();
		}

		// A flick upward: NGUI hands the drag of the touch to the object under the finger.
		public void Flick()
		{
			UICamera.currentTouch.totalDelta = new Vector2(0f, Screen.height * 0.3f);
			foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy).ToList())
				go.SendMessage("OnDrag", SendMessageOptions.DontRequireReceiver);
			Frame();
		}

		public IEnumerable<string> Labels()
		{
			return Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<UILabel>())
				.Where(label => label != null && label.enabled && !string.IsNullOrEmpty(label.text)).Select(label => label.gameObject.name + ": " + label.text).Concat(Fight());
		}

		// What the screen draws of the fight, which a player strikes by: how full the HUD's bars are (m_LifeBar, m_BossLifeBar …), and
		// each enemy standing, on its side of the hero, how far, and whether it is inside the hero's guide.
		static IEnumerable<string> Fight()
		{
			GameManager gm = GameManager.Instance;
			if (gm == null || gm.m_Hero == null || StreamManager.Instance == null || UIHUD.Instance == null)
				return Enumerable.Empty<string>();
			return UIHUD.Instance.GetComponentsInChildren<UISprite>().Where(bar => bar.enabled && (bar.name.EndsWith("Bar") || bar.name.Contains("Bar_")))
				.Select(bar => bar.name + ": " + (int)Math.Round(bar.fillAmount * 100f) + "%").Concat(StreamManager.Instance.GetEnemyList().Where(u => u != null && !u.IsDeath).Select(u => "enemy: " + (u.HeroDistance > 0 ? "left " : "right ") +
				Math.Abs(u.HeroDistance).ToString("0.00", CultureInfo.InvariantCulture) + (gm.CheckInGuide(u) ? " in reach" : string.Empty)));
		}

		// One typed command; false when the player quits.
		public bool Run(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : string.Empty;
			try
			{
				switch (words[0])
				{
				case "call":
					string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Call(args[0], args.Skip(1).ToArray());
					Frame();
					break;
				case "click":
					Find(rest).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					Frame();
					break;
				case "type":
					Widget<UIInput>(words[1]).value = words.Length > 2 ? words[2] : string.Empty;
					Frame();
					break;
				case "toggle":
					Widget<UIToggle>(words[1]).value = words.Length < 3 || words[2] != "off";
					Frame();
					break;
				case "slide":
					Widget<UISlider>(words[1]).value = float.Parse(words[2], CultureInfo.InvariantCulture);
					Frame();
					break;
				case "tap":
					Tap(rest == "left");
					break;
				case "flick":
					Flick();
					break;
				case "esc":
					Key(KeyCode.Escape);
					break;
				case "wait":
					Wait(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "labels":
					m_Out.WriteLine("[" + Application.loadedLevelName + "]");
					foreach (string label in Labels())
						m_Out.WriteLine(label);
					break;
				case "quit":
					return false;
				default:
					m_Out.WriteLine("commands: call Class.Method [args] | click NAME | type NAME TEXT | toggle NAME on|off | slide NAME 0..1 | tap left|right | flick | esc | wait SECONDS | labels | quit");
					break;
				}
			}
			catch (Exception e)
			{
				m_Out.WriteLine("host: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			return !Engine.QuitRequested;
		}
	}
}
