// The console program: boots the game to its menu, then runs one command a line from the file
// given as the first argument or from standard input, printing the game's log lines.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		HostGame.Start(null);
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!HostGame.Quitting && (line = input.ReadLine()) != null)
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
				Console.Write(HostGame.Exec(line));
		Engine.SendToAll("OnApplicationQuit");
		return 0;
	}
}
