using UnityEngine;
using System;

// Holds the game's one HttpNetwork and its server address.
public static class ServerManager
{
	// The domain server that tells the game server's address; a setting pointing at this machine.
	public static string m_NewDomain = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:7700/";

	static HttpNetwork s_Network;

	public static HttpNetwork Network
	{
		get
		{
			if (s_Network == null)
			{
				GameObject go = new GameObject("HttpNetwork");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Network = go.AddComponent<HttpNetwork>();
				s_Network.SetBaseUrl(m_NewDomain);
			}
			return s_Network;
		}
	}

	public static void ResetBaseUrl()
	{
		Network.SetBaseUrl(m_NewDomain);
	}

	public static void ResetBaseUrl(string url)
	{
		Network.SetBaseUrl(url);
	}
}
