// Stand-in for Unity's Application, AsyncOperation, SystemInfo, Screen, Debug and Resources.UnloadUnusedAssets.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		internal static string s_OpenedURL;

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		// Done at the start of the next frame, as Unity does at the end of this one.
		public static void LoadLevel(string name) { Engine.s_PendingLevel = name; }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation { m_Scene = levelName };
			Engine.s_PendingAdditive.Add(op);
			return op;
		}
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Nothing is opened; the URL is stored and logged, whereas Unity hands it to the system.
		/// </summary>
		public static void OpenURL(string url)
		{
			s_OpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string m_Scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		internal static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public static class Resources
	{
		/// <summary>
		/// Frees nothing and is done at once, whereas in Unity the returned operation finishes on a
		/// later frame.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}
