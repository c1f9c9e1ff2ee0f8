// The game server stand-in's start: dotnet run --project stubs/GameServer [-- port]; the port defaults to AppSettings' endPoint.
using System;
using System.Threading;

public static class GameServerProgram
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : GameServer.Port;
		new GameServer().Start(port);
		Console.WriteLine("Game server on http://127.0.0.1:" + port + "/, tracking on port " + GameServer.Settings.Value<int>("trackingPort"));
		Thread.Sleep(Timeout.Infinite);
	}
}
