/*
 * Boots the game on a host with real time off, runs one frame, and checks that the loaded level is
 * the splash scene.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootSceneLoadsTheSplashScene()
		{
			Engine.Reset();
			GameHost host = new GameHost(TextWriter.Null) { RealTime = false };
			host.Start();
			host.Frame();
			Assert.Equal("SplashScene01", Application.loadedLevelName);
		}
	}
}
