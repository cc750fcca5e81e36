// Host entry: boots the game, then reads one command a line from standard input until EOF, `quit`
// or the game's own quit. Command output goes to standard output, the game's logs to standard error.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		var stdout = Console.Out;
		Console.SetOut(Console.Error);
		GameHost.Boot();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			string output = GameHost.Run(line);
			if (output.Length > 0) stdout.WriteLine(output);
			stdout.Flush();
			if (GameHost.quit) break;
		}
	}
}
