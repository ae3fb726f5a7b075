// The engine's part: registers the scenes, loads LOGIN and runs the frame loop in real time, taking one
// typed command a line from standard input between frames (end of input quits after pending waits).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program {
	public static void Main() {
		Scenes.RegisterAll();
		Application.LoadLevel("LOGIN");
		Host.RealTime = true;

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string l;
			while ((l = Console.ReadLine()) != null) lines.Add(l);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (!Host.Quit && !Application.isQuitting) {
			double now = clock.Elapsed.TotalSeconds;
			try {
				EngineHost.Step((float)Math.Min(now - last, 0.25));
			} catch (Exception e) {
				Console.WriteLine("frame error: " + e);
			}
			last = now;
			if (now >= waitUntil) {
				string line;
				if (lines.TryTake(out line)) {
					Console.WriteLine("> " + line);
					string output = Host.Execute(line);
					if (output.Length > 0) Console.WriteLine(output);
					if (Host.PendingWait > 0) {
						waitUntil = clock.Elapsed.TotalSeconds + Host.PendingWait;
						Host.PendingWait = 0;
					}
				} else if (lines.IsCompleted) break;
			}
			double sleep = 1.0 / 60 - (clock.Elapsed.TotalSeconds - now);
			if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
		}
	}
}
