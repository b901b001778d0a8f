// The start: Unity's part of loading the scene and running the frames, as a console program. Commands are
// read one a line from standard input; the screen is printed after each one.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program {
	public static void Main() {
		Host host = new Host(true);
		Console.WriteLine(host.Screen());
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!Engine.quit && !lines.IsCompleted) {
			string line;
			if (lines.TryTake(out line)) {
				Console.WriteLine("> " + line);
				Console.WriteLine(host.Execute(line));
			}
			else {
				host.Frame();
			}
		}
		Network.Disconnect();
		MasterServer.UnregisterHost();
	}
}
