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
		/// <summary>
		/// RealTime off: frames run as fast as they can rather than at clock time.
		/// </summary>
		public readonly GameHost Host = new GameHost(TextWriter.Null) { RealTime = false };
		public readonly GameServer.Server Server = new GameServer.Server();

		public Play()
		{
			// A prefs file of its own per Play, so tests share no saved state; Dispose deletes it.
			PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
			// 0 leaves the port to be chosen at start; Server.Url carries the one in use.
			Server.Start(0);
			NextStart();
		}

		// A new start of the program, on the same saved game and server.
		public void NextStart()
		{
			Engine.Reset();
			NewProcess();
			// Set after NewProcess, which would otherwise put back m_NewDomain's start value.
			ServerManager.m_NewDomain = Server.Url;
			ServerManager.ResetBaseUrl();
		}

		// The static fields of the game and its plug-ins as they were when this test assembly loaded, before the first test ran (the
		// engine's own are reset by Engine.Reset); a readonly one keeps its object (PoolManager's pools, which each pool leaves as it goes).
		static readonly Dictionary<FieldInfo, object> s_Start = new Dictionary<FieldInfo, object>();

		/// <summary>
		/// Runs once when the assembly loads, before any test.
		/// </summary>
		[ModuleInitializer]
		internal static void TakeTheStart()
		{
			// Generic type definitions are skipped, since their static fields cannot be read
			// without type arguments.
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

		// Fights as a player does, at most that many taps, until done holds or the round ends; true when done held. Each time the hero can
		// strike, after what each tap asks first (a test's heal), it taps the side of the nearest enemy in his reach, as the labels show
		// them. A stalled round fails at once: the first wait that runs out ends the test and says what it waited for.
		public bool Fight(Func<bool> done, int taps, Action first = null)
		{
			GameManager gm = GameManager.Instance;
			Unit nearest = null;
			Func<bool> canStrike = () => gm.m_Hero.m_Action == Character.eAction.Idle && !gm.m_Hero.m_IsFatalityActive
				&& (nearest = StreamManager.Instance.GetEnemyList().Where(u => u != null && !u.IsDeath && gm.CheckInGuide(u)).OrderBy(u => Math.Abs(u.HeroDistance)).FirstOrDefault()) != null;
			for (int i = 0; i < taps && !done() && gm.m_IsGameStart; i++)
			{
				if (first != null)
					first();
				// The wait stops early on done or the round's end as well as on a strike.
				if (!Host.WaitUntil(() => done() || !gm.m_IsGameStart || canStrike(), 8f))
				{
					string[] enemies = Host.Labels().Where(l => l.StartsWith("enemy: ")).ToArray();
					Assert.Fail("in 8 s no enemy came in the hero's reach while he could strike; the hero: " + gm.m_Hero.m_Action + (gm.m_Hero.m_IsFatalityActive ? ", fatality" : "")
						+ "; " + (enemies.Length > 0 ? string.Join(", ", enemies) : "no enemy standing"));
				}
				if (!done() && gm.m_IsGameStart)
					Host.Run(nearest.HeroDistance > 0 ? "tap left" : "tap right");
			}
			return done();
		}

		// The hero holds out against the round's crowd, so that a test counts what his strokes do: a blow takes none of his life and
		// does not stun him (an enemy that strikes again and again would hold him in its blows for good).
		public static void HoldOut(Hero hero)
		{
			hero.m_fHitDamageRate = hero.m_fDotDamageRate = 0f;
			// The stun is held to a single host step.
			hero.m_fHitStunTime = GameHost.Step;
		}

		public void Dispose()
		{
			Server.Stop();
			File.Delete(PlayerPrefs.path);
		}
	}
}
