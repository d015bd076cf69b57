// The console: stands in for the players' screens, mice and keyboards (stdin lines "<n> <command>").
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main()
	{
		// Levels are registered and player 1 exists before any input is read.
		Game.Setup();
		Game.Player(1);
		string line;
		while((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped.
			if(line.Length == 0 || line.StartsWith("#"))
				continue;
			// "2 click UI/Main/Create" gives player 2 and the rest, "click UI/Main/Create".
			string[] words = line.Split(' ', 2);
			int n;
			// A bare "wait 1.5" line belongs to no player. words becomes {"", "wait 1.5"}, and n
			// stays 0 from the failed parse.
			if(int.TryParse(words[0], out n))
				Game.Player(n);
			else if(words[0] == "wait")
				words = new[] { "", line };
			else
			{
				Console.WriteLine("expected: <n> <command>");
				continue;
			}
			string[] command = words.Length > 1 ? words[1].Trim().Split(' ', 2) : new[] { "" };
			string arg = command.Length > 1 ? command[1].Trim() : "";
			try
			{
				// Only click, type and select can refuse. The message quotes the command as typed.
				if(!Run(n, command[0], arg))
					Console.WriteLine("[" + n + "] refused: " + words[1]);
			}
			catch(Exception e)
			{
				Console.WriteLine("[" + n + "] " + e.Message);
			}
			// Reading stops once every engine has quit.
			if(Engine.all.Count > 0 && Engine.all.All(e => e.quit))
				break;
		}
	}

	/// <summary>
	/// The invariant culture means decimals are always written with a dot.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(int n, string command, string arg)
	{
		int eq = arg.IndexOf(" =");
		string path = eq < 0 ? arg : arg.Substring(0, eq);
		string value = eq < 0 ? "" : arg.Substring(eq + 2).TrimStart();
		string[] xy = arg.Split(' ');
		switch(command)
		{
			case "click": return Game.Click(n, path);
			case "type": return Game.Type(n, path, value);
			case "select": return Game.Select(n, path, value);
			case "press": Game.Press(n, arg); break;
			case "release": Game.Release(n, arg); break;
			case "key": Game.Key(n, arg); break;
			// A missing y throws; the loop catches it and prints the message.
			case "mouse": Game.Mouse(n, Number(xy[0]), Number(xy[1])); break;
			case "scroll": Game.Scroll(n, Number(arg)); break;
			case "show": Console.WriteLine(Game.Show(n, arg)); break;
			case "wait": Game.Wait(Number(arg)); break;
			// Unknown commands still return true, so they print no refusal.
			default: Console.WriteLine("unknown command: " + command); break;
		}
		return true;
	}
}
