// Plain stand-in of the game's backend: started as `GameServer PORT`, it listens on
// 127.0.0.1:PORT until stopped (Ctrl+C).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], out port) || port <= 0)
			{
				Console.Error.WriteLine("Usage: GameServer PORT");
				return 1;
			}

			Server server = new Server();
			server.Start(port);
			Console.WriteLine("Game server stand-in listening at " + server.BaseURL);

			ManualResetEvent stopped = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stopped.Set();
			};
			stopped.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
