// Stand-in for the game's server process: starts the in-memory server on 127.0.0.1.
using System;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Serves on the given or environment port until Ctrl+C.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "7700";
			Server server = new Server();
			server.Start(int.Parse(port));
			Console.WriteLine("Game server stand-in at " + server.Url);
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
		}
	}
}
