// The Player: stands in for the phone. `dotnet run --project stubs/Player [-- --data DIR] [--web-demo] [--no-server]`
// starts the game server stand-in, builds the placeholder scene and runs the commands read from stdin, one a line.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".drift-game");
		bool webDemo = false, server = true;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) data = Path.GetFullPath(args[++i]);
			else if (args[i] == "--web-demo") webDemo = true;
			else if (args[i] == "--no-server") server = false;
		}
		if (server) Server.Start(Server.ReadServerURL());
		Console.Write(Host.Start(data, webDemo));
		string line;
		bool quit = false;
		while (!quit && (line = Console.ReadLine()) != null) {
			quit = line.Trim() == "quit";
			Console.Write(Host.Run(line));
		}
		if (!quit) Console.Write(Host.Run("quit"));
		Server.Stop();
		return 0;
	}
}
