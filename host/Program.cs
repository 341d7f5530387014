using System;

namespace Host
{
	// The start: `dotnet run --project host`, then one typed command a line (see README).
	public static class Program
	{
		public static void Main(string[] args)
		{
			GameHost host = new GameHost(Console.Out);
			host.Start();
			string line;
			while ((line = Console.ReadLine()) != null && host.Run(line))
			{
			}
		}
	}
}
