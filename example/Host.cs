// The console host: runs the frames, prints the screen (the controls drawn in the last frame, the texts, and
// the objects the mouse can act on) and plays typed commands as a player's mouse and keys.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

public class Host {
	const int patience = 150; // frames a command waits for its target: five seconds of game time
	bool realTime;
	Stopwatch clock = Stopwatch.StartNew();
	/// <summary>
	/// Time on clock, in milliseconds, when the next real-time frame is due; it grows by one step
	/// per frame instead of being reset from the clock, so frames keep an even average rate.
	/// </summary>
	double nextFrame;

	public Host(bool realTime) {
		this.realTime = realTime;
		Time.timeScale = 1;
		Engine.quit = false;
		PlayerPrefs.Reload();
		Engine.RegisterLevel(0, Scene.Build);
		Engine.Start(0);
		Frame();
	}

	public void Frame() {
		if (realTime) {
			// Engine.step is taken as seconds, so at 1/30 the deadline moves 33.3 ms a frame. A
			// late frame gives a sleep of zero or less, which is skipped, so the next frames catch
			// up.
			nextFrame += Engine.step * 1000;
			int sleep = (int)(nextFrame - clock.ElapsedMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		Engine.Frame();
	}

	void Frames(int count) {
		for (int i = 0; i < count && !Engine.quit; i++) Frame();
	}

	public string Execute(string line) {
		// Splits at the first space only: "drag #12 #34" gives command drag and rest "#12 #34".
		// Quit, unknown commands, usage errors and a failed hover return without a screen; every
		// other path returns the screen after any error line.
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string command = words[0], rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		string error = null;
		switch (command) {
		case "click":
			error = Click(rest);
			break;
		case "type":
			error = Type(rest);
			break;
		case "key":
			Input.keyPending = rest;
			Frames(2);
			break;
		case "pick":
			error = Press(rest, 0, null);
			break;
		case "hover":
			GameObject over = Wait(rest);
			if (over == null) return "not found: " + rest;
			Input.pointer = over;
			Frames(2);
			break;
		case "drag":
		case "rdrag":
			string[] ends = rest.Split(' ');
			if (ends.Length != 2) return "usage: " + command + " OBJ TARGET";
			error = Press(ends[0], command == "drag" ? 0 : 1, ends[1]);
			break;
		case "wait":
			float seconds;
			if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS";
			// Whole frames only: 0.5 seconds at a step of 1/30 gives 15 frames, and anything under
			// one step gives none.
			Frames((int)(seconds / Engine.step));
			break;
		case "show":
		case "":
			break;
		case "quit":
			Engine.quit = true;
			return "bye";
		default:
			return "unknown command: " + command + " (click, type, key, pick, hover, drag, rdrag, wait, show, quit)";
		}
		return (error != null ? error + "\n" : string.Empty) + Screen();
	}

	// "TEXT N" is the Nth control of TEXT, unless the whole of it is a control's text.
	static void Split(string rest, out string text, out int number) {
		text = rest;
		number = 1;
		int space = rest.LastIndexOf(' ');
		// The last word is N only when it is a whole number and rest is no countable control's
		// text: "OK 2" gives OK and 2, but if a button reads "OK 2" it stays whole with 1. Number
		// is reset below because a failed TryParse leaves it 0.
		if (space > 0 && int.TryParse(rest.Substring(space + 1), out number) && Count(rest) == 0) {
			text = rest.Substring(0, space);
		}
		else {
			number = 1;
		}
	}

	static int Count(string text) {
		int n = 0;
		foreach (GUIControl c in GUI.controls) {
			// Labels and fields are skipped, so N counts the same controls as the (N) marks in
			// Screen and the numbering in GUI.Record.
			if (c.kind != "label" && c.kind != "field" && c.text == text) n++;
		}
		return n;
	}

	// runs frames until the condition holds: a few seconds of game time at most
	bool Await(Func<bool> condition) {
		// The condition is tested before each frame, so one already true costs no frame; after
		// patience frames without it the result is false.
		for (int i = 0; !condition(); i++) {
			if (i == patience) return false;
			Frame();
		}
		return true;
	}

	string Click(string rest) {
		string text;
		int number;
		Split(rest, out text, out number);
		// Once the Nth control exists, the click is left pending in GUI and answered when that
		// control is drawn in a later frame.
		if (!Await(() => Count(text) >= number)) return "not found: " + rest;
		GUI.clickText = text;
		GUI.clickNumber = number;
		Frames(2);
		return null;
	}

	string Type(string rest) {
		string text;
		int number;
		Split(rest, out text, out number);
		// N counts fields in drawing order, so "type room 5" types room into the fifth field.
		if (!Await(() => GUI.controls.FindAll(c => c.kind == "field").Count >= number)) return "no text field " + number;
		GUI.typeText = text;
		GUI.typeNumber = number;
		Frames(2);
		return null;
	}

	// Presses a mouse button on OBJ; with a target, drags to it and lets go there.
	string Press(string name, int button, string targetName) {
		GameObject obj = Wait(name);
		if (obj == null) return "not found: " + name;
		Input.pointer = obj;
		Input.mousePosition = Camera.main.WorldToScreenPoint(obj.transform.position);
		Input.buttonPending[button] = true;
		Frame();
		if (targetName != null) {
			GameObject target = Wait(targetName);
			if (target == null) {
				// The button is still released when the target is missing, so it is not left held
				// down.
				Input.releasePending[button] = true;
				Frames(2);
				return "not found: " + targetName;
			}
			Vector3 from = Input.mousePosition, to = Camera.main.WorldToScreenPoint(target.transform.position);
			// Five frames of movement at 0.2, 0.4 .. 1.0 of the way, ending exactly on the
			// target's screen point.
			for (int i = 1; i <= 5; i++) {
				Input.mousePosition = Vector3.Lerp(from, to, i / 5f);
				Frame();
			}
			Input.pointer = target;
		}
		Input.releasePending[button] = true;
		Frames(2);
		return null;
	}

	// An object the mouse can act on, by #id or name; waits for it a few seconds of game time.
	public GameObject Wait(string name) {
		GameObject found = null;
		// Matches "#id", the bare id or the name; among objects sharing a name, the first in
		// Pickable order wins. The lambda stores each match in found as it tests, so found stays
		// null when the wait runs out.
		Await(() => (found = Pickable().Find(go => "#" + go.GetInstanceID() == name || go.GetInstanceID().ToString() == name || go.name == name)) != null);
		return found;
	}

	public static List<GameObject> Pickable() {
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject go in Engine.Objects()) {
			if (Engine.Pickable(go)) list.Add(go);
		}
		return list;
	}

	static string Path(GameObject go) {
		Transform parent = go.transform.parent;
		// Only one parent level is shown, so an object c under b under a prints as b/c.
		return parent == null ? go.name : parent.name + "/" + go.name;
	}

	public string Screen() {
		StringBuilder screen = new StringBuilder("== screen ==\n");
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GUIControl c in GUI.controls) {
			string number = string.Empty;
			if (c.kind != "label" && c.kind != "field") {
				// Repeated texts are numbered as Count and Click number them: the second "OK"
				// button prints as OK (2), the first unmarked.
				seen[c.text] = seen.ContainsKey(c.text) ? seen[c.text] + 1 : 1;
				if (seen[c.text] > 1) number = " (" + seen[c.text] + ")";
			}
			string text = c.kind == "field" ? "\"" + c.text + "\"" : c.text.Replace("\n", " | ");
			screen.Append("[" + c.kind + "] " + text + number + (c.selected ? " *" : string.Empty) + "\n");
		}
		foreach (GameObject go in Engine.Objects()) {
			if (!go.activeInHierarchy) continue;
			GUIText guiText = go.GetComponent<GUIText>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			// A GUIText must be enabled and non-empty to show, a TextMesh only non-empty; both
			// only on active objects.
			if (guiText != null && guiText.enabled && guiText.text != string.Empty) screen.Append("text " + Path(go) + ": " + guiText.text + "\n");
			if (mesh != null && mesh.text != string.Empty) screen.Append("text " + Path(go) + ": " + mesh.text + "\n");
		}
		screen.Append("objects:");
		foreach (GameObject go in Pickable()) {
			GUITexture texture = go.GetComponent<GUITexture>();
			screen.Append(" #" + go.GetInstanceID() + " " + go.name + (texture != null && texture.texture != null ? "[" + texture.texture.name + "]" : string.Empty) + ";");
		}
		return screen.ToString();
	}
}
