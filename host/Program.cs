// The start: loads the splash scene and plays the typed commands, one a line, until `quit` or the end of input.
using System;

namespace SlotHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost.Start();
			Console.WriteLine("ready: click NAME | press NAME SECONDS | wait SECONDS | show | quit");
			string line;
			while (!UnityEngine.EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
					break;
				string answer = GameHost.Command(line);
				if (answer.Length > 0)
					Console.WriteLine(answer);
			}
			GameHost.Stop();
			return 0;
		}
	}
}
