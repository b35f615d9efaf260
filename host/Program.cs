// The start: plays the Unity player's part for the game's scripts. Options: --prefs FILE (default game.prefs),
// --seed N, --lang en|ja|ko|cn, --android, --eea, --ads-fail. Reads input lines from standard input (see Host.Run
// and the README); at the end of input it quits as the quit line does.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Host host = new Host(args);
		string line;
		while (!host.done && (line = Console.ReadLine()) != null)
		{
			try { host.Run(line); }
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.Error.WriteLine("bad input line '" + line + "': " + e.Message);
			}
		}
		host.Quit();
		return 0;
	}
}
