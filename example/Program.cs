using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in: `dotnet run --project example [scene] [--data DIR] [--save DIR]`, then
/// one command a line: wait SECONDS, swipe upleft|upright|downleft|downright, tap [Class.field], type Class.field TEXT,
/// pause, resume, screen, quit. The screen is printed after each command.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "100_BootScene", data = null, save = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--save") save = args[++i];
			else scene = args[i];
		}
		var host = new Host(scene, data, save);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (parts[0])
				{
					case "wait": host.Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
					case "swipe": host.Swipe(parts[1]); break;
					case "tap": if (parts.Length > 1) host.Tap(parts[1]); else host.TapScreen(); break;
					case "type": host.Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
					case "pause": Engine.Pause(true); break;
					case "resume": Engine.Pause(false); break;
					case "screen": break;
					case "quit": Application.Quit(); return 0;
					default: Console.WriteLine("unknown command: " + parts[0]); continue;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("error: " + e.Message);
				continue;
			}
			Console.WriteLine(host.Show());
		}
		return 0;
	}
}
