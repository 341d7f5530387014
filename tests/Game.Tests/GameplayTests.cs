using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class GameplayTests
	{
		readonly ITestOutputHelper o;
		public GameplayTests(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Explore()
		{
			using (Play play = new Play().AsGuestInLobby())
			{
				GameManager gm = GameManager.Instance;
				o.WriteLine("start " + gm.m_IsGameStart + " tut " + TutorialUICustom.Instance.m_InGameActive + " style " + GameMode.m_Style + " mode " + GameMode.m_Mode);
				bool ok = play.Host.WaitUntil(() => gm.m_IsGameStart, 10f);
				o.WriteLine("started " + ok + " hero " + gm.m_Hero.Position + " life " + gm.m_Hero.Life + " tut " + TutorialUICustom.Instance.m_InGameActive);
				for (int i = 0; i < 20; i++)
				{
					play.Host.Wait(0.5f);
					var list = StreamManager.Instance.GetEnemyList();
					o.WriteLine(i + ": enemies " + list.Count + " " + string.Join(",", list.Select(u => u.GetType().Name + "@" + u.Position.x.ToString("0.0"))) + " blue " + gm.IsBlueOn + " red " + gm.IsRedOn + " life " + gm.m_Hero.Life + " kill " + gm.KillCount + " start " + gm.m_IsGameStart + " lvl " + Application.loadedLevelName);
				}
			}
		}
	}
}
