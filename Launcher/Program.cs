// The start: the Unity player's part. Points the engine stand-in at the Resources folder, makes the boot scene,
// runs the player loop in real time (a frame every 1/30 s) and carries out the console's lines (ScreenConsole).
//   Launcher [--resources=DIR]    (default: the Resources folder beside the program)
//            [--link]             turns the Link switch on (sign-in and billing through the Link SDK's stand-in)
//            [--environment=NAME] the web hosts' environment (a ServerEnvironment, e.g. Develop) for every address of
//                                 UrlOption, as its SetAllTo* switches set it (default: None, nothing is downloaded)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using TELRELIN.Game;
using TELRELIN.Utilities;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		CommandLineArgs arguments = new CommandLineArgs(args);
		string resources = arguments.GetLastValue("resources");
		if (!string.IsNullOrEmpty(resources))
			EngineLoop.ResourcesRoot = System.IO.Path.GetFullPath(resources);
		ServerEnvironment environment;
		if (!Enum.TryParse(arguments.GetLastValue("environment") ?? "None", true, out environment))
		{
			Console.WriteLine("--environment=<" + string.Join("|", Enum.GetNames(typeof(ServerEnvironment))) + ">");
			return;
		}

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.Add("quit");
		}) { IsBackground = true };
		reader.Start();

		bool quitting = false;
		Application.quitting += () => quitting = true;
		BootScene.Build(arguments.Has("link"));
		if (environment != ServerEnvironment.None)
			UrlOption.Instance.All = environment;

		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0, resumeAt = 0;
		while (!quitting)
		{
			string line;
			while (clock.Elapsed.TotalSeconds >= resumeAt && lines.TryTake(out line))
			{
				float wait = ScreenConsole.Execute(line, Console.Out);
				if (wait < 0) return;
				resumeAt = clock.Elapsed.TotalSeconds + wait;
			}
			EngineLoop.Step();
			nextFrame += EngineLoop.FrameTime;
			double sleep = nextFrame - clock.Elapsed.TotalSeconds;
			if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
		}
	}
}
