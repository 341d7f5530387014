using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Starts the game as the host does, on fresh saved state, against a server stand-in of the test's own.
	public sealed class Play : IDisposable
	{
		public readonly GameHost Host = new GameHost(TextWriter.Null) { RealTime = false };
		public readonly GameServer.Server Server = new GameServer.Server();

		public Play()
		{
			Engine.Reset();
			// a new start: the game's singletons (Instance) point at no object of the last run
			foreach (FieldInfo field in typeof(PlayerInfo).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
				if (!field.IsInitOnly && field.GetValue(null) is UnityEngine.Object o && o == null)
					field.SetValue(null, null);
			CharacterPool.Reset();	// nor does the characters' pool keep those of the last run
			PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
			typeof(PlayerInfo).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			HttpNetwork.offlineMode = false;
			GameMode.IsHard = GameMode.IsSuvival = false;	// a fresh start plays the normal stages, on the built-in data
			WWWData.useResources = true;
			Server.Start(0);
			ServerManager.m_NewDomain = Server.Url;
			ServerManager.ResetBaseUrl();
		}

		// From the boot scene into the lobby as a guest, with GameScene01_test2 loaded.
		public Play AsGuestInLobby()
		{
			Host.Start();
			Host.Wait(1f);
			Host.Run("call UILogin.GuestLogin");
			Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, 10f);
			return this;
		}

		// From the boot scene through the join screen, as a player would.
		public Play Join(string email)
		{
			Host.Start();
			Host.Wait(1f);
			foreach (string line in new[] { "type m_JoinID " + email, "type m_JoinPW pw1234", "type m_JoinConfirmPW pw1234", "call UILogin.Join" })
				Host.Run(line);
			return this;
		}

		// Joined and in the lobby: frames run faster than real time, the HTTP round trips of join and login do not.
		public Play Joined(string email)
		{
			Join(email);
			Assert.True(Host.WaitUntil(() => UIManager.Instance != null && UIManager.Instance.m_SceneLoad, 120f), "the lobby did not load");
			return this;
		}

		public void Dispose()
		{
			Server.Stop();
			File.Delete(PlayerPrefs.path);
		}
	}
}
