using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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
			PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
			Server.Start(0);
			NextStart();
		}

		// A new start of the program, on the same saved game and server.
		public void NextStart()
		{
			Engine.Reset();
			NewProcess();
			ServerManager.m_NewDomain = Server.Url;
			ServerManager.ResetBaseUrl();
		}

		// The static fields of the game and its plug-ins as they were when this test assembly loaded, before the first test ran (the
		// engine's own are reset by Engine.Reset); a readonly one keeps its object (PoolManager's pools, which each pool leaves as it goes).
		static readonly Dictionary<FieldInfo, object> s_Start = new Dictionary<FieldInfo, object>();

		[ModuleInitializer]
		internal static void TakeTheStart()
		{
			foreach (Type type in typeof(PlayerInfo).Assembly.GetTypes().Concat(typeof(UILabel).Assembly.GetTypes()).Where(t => !t.IsGenericTypeDefinition))
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsInitOnly && !field.IsLiteral)
						s_Start[field] = Copy(field.GetValue(null));
		}

		// A new process: each of those fields holds its start value again, in a collection of its own.
		static void NewProcess()
		{
			foreach (KeyValuePair<FieldInfo, object> start in s_Start)
				start.Key.SetValue(null, Copy(start.Value));
		}

		static object Copy(object value)
		{
			if (value is Array array)
				return array.Clone();
			if (value is IEnumerable && !(value is string))
				return Activator.CreateInstance(value.GetType(), value);	// a list, queue or dictionary: a new one with the same items
			return value;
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
