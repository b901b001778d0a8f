using System;
using System.Diagnostics;
using System.IO;
using System.Text;

// Another copy of the program, started as a child process with its own PlayerPrefs file; commands go to its
// standard input, and its screens are read from its standard output.
public class Copy : IDisposable {
	Process process;
	StringBuilder output = new StringBuilder();

	public Copy(string prefs) {
		// One file per copy, so copies running side by side never share prefs.
		string path = Path.Combine(Path.GetTempPath(), "wolfwars-" + Guid.NewGuid() + ".prefs");
		File.WriteAllText(path, prefs);
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\"");
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.UseShellExecute = false;
		start.Environment["WOLFWARS_PREFS"] = path;
		process = Process.Start(start);
		// The handler runs on another thread, so every read of output takes the same lock. It is
		// attached before reading starts so no line is lost.
		process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
		process.BeginOutputReadLine();
	}

	public void Do(params string[] commands) {
		foreach (string command in commands) process.StandardInput.WriteLine(command);
		process.StandardInput.Flush();
	}

	// asks for the screen again and tells whether the last one printed holds the text
	public bool Sees(string text) {
		Do("show");
		string all;
		lock (output) all = output.ToString();
		// With no screen yet LastIndexOf gives -1 and the whole output is searched. The reply to
		// "show" may not be in yet, so callers poll through Until.
		return all.Substring(Math.Max(0, all.LastIndexOf("== screen =="))).Contains(text);
	}

	public override string ToString() {
		lock (output) return output.ToString();
	}

	public void Dispose() {
		if (!process.HasExited) process.Kill();
		process.WaitForExit();
	}
}
