// The typed commands of the example: the clicks, keys and waits a player gives, reads of the scene,
// and the network stand-in's other players. Execute returns the text the command prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Static command interpreter: the program feeds Execute one line at a time and prints what it
/// returns. The state kept between calls is the flags below, the remote players named by `remote
/// join`, and the roots seen by Roots, and the engine's reset clears the last two.
/// </summary>
public static class Host {
	// Set by the program: `wait` is then left to its real-time loop (PendingWait) instead of stepping frames here.
	public static bool RealTime;
	/// <summary>
	/// Seconds that the last `wait` asked for while RealTime is set; the program's loop reads it.
	/// </summary>
	public static float PendingWait;
	/// <summary>
	/// Set by `quit`; Execute only raises it and leaves the stopping to the program.
	/// </summary>
	public static bool Quit;

	/// <summary>
	/// Numbers in commands always parse with a dot, whatever the machine's culture: "0.5", never
	/// "0,5".
	/// </summary>
	static readonly CultureInfo C = CultureInfo.InvariantCulture;
	/// <summary>
	/// Remote players that `remote join` made, keyed by the name typed; `set`, `spawn` and `leave`
	/// look here first.
	/// </summary>
	static readonly Dictionary<string, PhotonPlayer> others = new Dictionary<string, PhotonPlayer>();

	static Host() {
		// An engine reset empties the remote players and the remembered roots, so no destroyed
		// player or root from an earlier run is used again.
		EngineHost.Resetting += () => { others.Clear(); seenRoots.Clear(); };
	}

	// Steps frames of 1/60 s for that many seconds, as fast as they run.
	public static void Frames(float seconds) {
		// There is at least one frame, so even `wait 0` steps once; 0.5 s gives 30 frames, and
		// 0.001 s rounds to 0 and so still gives 1.
		int n = Math.Max(1, (int)Math.Round(seconds * 60));
		for (int i = 0; i < n; i++) EngineHost.Step(1f / 60);
	}

	public static string Execute(string line) {
		// Runs of spaces count as one separator, so "click   A/B" reads as two words.
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are comments and print nothing.
		if (w.Length == 0 || w[0].StartsWith("#")) return "";
		string cmd = w[0].ToLowerInvariant();
		try {
			switch (cmd) {
			// Each pointer command returns the number of handlers that took the event; Pointer
			// turns a zero into a message.
			case "click": return Pointer(w, (go, d) => Click(go, d));
			case "enter": return Pointer(w, (go, d) => Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(d)));
			case "exit": return Pointer(w, (go, d) => Send<IPointerExitHandler>(go, h => h.OnPointerExit(d)));
			case "type": {
				// Needs at least the path; the text may be empty, which clears the field.
				GameObject go = Need(w, 2, false);
				InputField f = go.GetComponent<InputField>();
				if (f == null) return w[1] + " has no InputField";
				// The text is the raw rest of the line after two words, so its inner spaces are
				// kept; setting text alone does not fire onEndEdit, so it is invoked next as a
				// finished edit would.
				string text = Rest(line, 2);
				f.text = text;
				f.onEndEdit.Invoke(text);
				return "";
			}
			case "slide": {
				// With a count of 3 the value is required: "slide A/Slider 0.5" sets 0.5.
				Slider s = Need(w, 3, false).GetComponent<Slider>();
				if (s == null) return w[1] + " has no Slider";
				s.value = float.Parse(w[2], C);
				return "";
			}
			case "key":
			case "hold":
			case "release": {
				if (w.Length < 2) return "usage: " + cmd + " NAME";
				// The key name may span several words ("left shift"); Key drops the spaces and
				// parses it.
				KeyCode key = Key(Rest(line, 1).ToLowerInvariant());
				// `key` presses for one press; `hold` sets the key down and `release` sets it up
				// until changed again.
				if (cmd == "key") EngineInput.PressKey(key);
				else EngineInput.SetKey(key, cmd == "hold");
				return "";
			}
			case "mouse":
				// Takes screen x and y; missing words fail with an index error that the generic
				// catch reports.
				EngineInput.SetMousePosition(new Vector3(float.Parse(w[1], C), float.Parse(w[2], C), 0));
				return "";
			case "axis":
				if (w.Length < 3) return "usage: axis NAME VALUE";
				// The axis name is every word between the first and the last: "axis Mouse X 0.5"
				// sets "Mouse X" to 0.5.
				EngineInput.SetAxis(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1], C));
				return "";
			case "wait": {
				float s = float.Parse(w[1], C);
				if (RealTime) PendingWait = s;
				else Frames(s);
				return "";
			}
			case "show":
				// With a path even an inactive object is found, so show can say it is not active;
				// with none it lists every root.
				return Show(w.Length > 1 ? Need(w, 2, true) : null);
			case "inspect":
				return Inspect(Need(w, 2, true));
			case "load": {
				string scene = Rest(line, 1);
				// Only names in Scenes.Names load; otherwise the reply lists them.
				if (!Scenes.Names.Contains(scene)) return "no scene named " + scene + " (scenes: " + string.Join(", ", Scenes.Names) + ")";
				Application.LoadLevel(scene);
				return "";
			}
			case "remote":
				return Remote(w);
			case "quit":
				Quit = true;
				return "bye";
			default:
				return "unknown command " + w[0] + " (click enter exit type slide key hold release mouse axis wait show inspect load remote quit)";
			}
		} catch (PathException e) {
			// Path and usage problems print their message alone; any other failure prints "error:
			// " and its message.
			return e.Message;
		} catch (Exception e) {
			// Failures from reflective calls come wrapped in TargetInvocationException, so the
			// inner message is shown when there is one.
			return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
		}
	}

	/// <summary>
	/// Marks errors in the user's input, which Execute prints without the "error: " prefix.
	/// </summary>
	class PathException : Exception {
		public PathException(string message) : base(message) { }
	}

	// The object at w[1]; active unless inactive ones are asked for.
	static GameObject Need(string[] w, int count, bool inactiveToo) {
		// count is the fewest words the command needs; a count above 2 means a value follows the
		// path, and the usage says so.
		if (w.Length < count) throw new PathException("usage: " + w[0] + " PATH" + (count > 2 ? " VALUE" : ""));
		GameObject go = Find(w[1]);
		if (go == null) throw new PathException("no object at " + w[1]);
		if (!inactiveToo && !go.activeInHierarchy) throw new PathException(w[1] + " is not active");
		return go;
	}

	// As GameObject.Find takes a path; an inactive object is found from its active root, and NAME[n]
	// is the n-th of the children so named (as show and inspect print them).
	static GameObject Find(string path) {
		// A path with [n] is never a literal name, so GameObject.Find is skipped for it; that call
		// also finds only active objects, hence the walk below.
		GameObject go = path.Contains("[") ? null : GameObject.Find(path);
		if (go != null) return go;
		// Leading and trailing slashes are ignored; the first part must name a root, each next
		// part one of the children of the previous.
		string[] parts = path.Trim('/').Split('/');
		foreach (Transform root in Roots()) {
			Transform t = Named(new[] { root }, parts[0]);
			// Stops as soon as a part has no match, and then tries the next root.
			for (int i = 1; t != null && i < parts.Length; i++) t = Named(t.Cast<Transform>(), parts[i]);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static Transform Named(IEnumerable<Transform> ts, string part) {
		int n = 1, b = part.LastIndexOf('[');
		// "Crate[2]" gives part "Crate" and n 2, so the second child named Crate is returned;
		// without an index n stays 1. b > 0 keeps a name that starts with "[" literal.
		if (b > 0 && part.EndsWith("]") && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out n)) part = part.Substring(0, b);
		return ts.Where(t => t.name == part).Skip(n - 1).FirstOrDefault();
	}

	// The roots of the active objects, and the roots seen so (an inactive root is not found otherwise).
	static readonly List<Transform> seenRoots = new List<Transform>();
	static IEnumerable<Transform> Roots() {
		// Destroyed roots compare equal to null in the engine and drop out here.
		seenRoots.RemoveAll(t => t == null);
		// FindObjectsOfType sees only active objects, so a root is added while something under it
		// is active and is kept after it goes inactive.
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (!seenRoots.Contains(t.root)) seenRoots.Add(t.root);
		// A copy, so callers walk a fixed list even if the list changes later.
		return seenRoots.ToArray();
	}

	/// <summary>
	/// Builds the path from the leaf up, in the form Find reads back.
	/// </summary>
	static string PathOf(Transform t) {
		string p = null;
		for (; t != null; t = t.parent) {
			string name = t.name;
			if (t.parent != null) {
				List<Transform> same = t.parent.Cast<Transform>().Where(c => c.name == t.name).ToList();
				// The index is added only when siblings share the name and is 1-based, matching
				// Named: the second of two "Crate" children prints as "Crate[2]".
				if (same.Count > 1) name += "[" + (same.IndexOf(t) + 1) + "]";
			}
			p = p == null ? name : name + "/" + p;
		}
		return p;
	}

	// The line after its first n words.
	static string Rest(string line, int n) {
		string s = line.Trim();
		for (int i = 0; i < n; i++) {
			int sp = s.IndexOf(' ');
			// Each step drops one word and the spaces after it; with no space left the rest is
			// empty, so Rest("key esc", 3) is "".
			s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
		}
		return s;
	}

	static string Pointer(string[] w, Func<GameObject, PointerEventData, int> send) {
		GameObject go = Need(w, 2, false);
		// The event data is built on the current EventSystem with default values.
		return send(go, new PointerEventData(EventSystem.current)) == 0 ? "nothing at " + w[1] + " takes that" : "";
	}

	static int Send<T>(GameObject go, Action<T> act) where T : class {
		int n = 0;
		foreach (T h in go.GetComponents<T>()) {
			// Disabled behaviours and those on inactive objects are skipped; components that are
			// not Behaviours always count.
			if (h is Behaviour b && !b.isActiveAndEnabled) continue;
			act(h);
			n++;
		}
		return n;
	}

	// The click handlers, then the Button's onClick (as the engine's button, which also takes the click).
	static int Click(GameObject go, PointerEventData d) {
		// The Button is left out here so it is not clicked twice; it is handled on its own below.
		int n = Send<IPointerClickHandler>(go, h => { if (!(h is Button)) h.OnPointerClick(d); });
		Button b = go.GetComponent<Button>();
		if (b == null || !b.isActiveAndEnabled) return n;
		// The engine's Button goes through its own OnPointerClick; a Button type without that
		// interface gets onClick invoked directly.
		if (b is IPointerClickHandler bh) bh.OnPointerClick(d);
		else b.onClick.Invoke();
		return n + 1;
	}

	static KeyCode Key(string name) {
		// A single digit means the top-row key: "3" is Alpha3, not a keypad key.
		if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
		switch (name) {
		case "up": return KeyCode.UpArrow;
		case "down": return KeyCode.DownArrow;
		case "left": return KeyCode.LeftArrow;
		case "right": return KeyCode.RightArrow;
		case "esc": return KeyCode.Escape;
		}
		KeyCode k;
		// Case is ignored and spaces removed: "Left Shift" becomes LeftShift. An unknown name
		// fails as a user error.
		if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
		throw new PathException("unknown key " + name);
	}

	// The active texts, input fields and buttons under go (or in every scene root), each with its path.
	static string Show(GameObject go) {
		StringBuilder sb = new StringBuilder();
		if (go != null && !go.activeInHierarchy) return PathOf(go.transform) + " is not active";
		foreach (Transform t in go != null ? new[] { go.transform } : Roots()) ShowTexts(t, sb);
		// TrimEnd drops the last line break.
		return sb.Length == 0 ? "(no text)" : sb.ToString().TrimEnd();
	}

	static void ShowTexts(Transform t, StringBuilder sb) {
		// An inactive object hides its whole subtree.
		if (!t.gameObject.activeInHierarchy) return;
		Text text = t.GetComponent<Text>();
		// Only an enabled Text with non-empty text is listed.
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine(PathOf(t) + ": " + OneLine(text.text));
		InputField field = t.GetComponent<InputField>();
		// A field is listed even when empty; the else keeps it from also being listed as a button,
		// since InputField takes clicks too.
		if (field != null) sb.AppendLine(PathOf(t) + " [field]: " + OneLine(field.text));
		else if (t.GetComponents<IPointerClickHandler>().Any(h => !(h is Behaviour b) || b.enabled)) sb.AppendLine(PathOf(t) + " [button]");
		foreach (Transform c in t) ShowTexts(c, sb);
	}

	static string OneLine(string s) {
		// Carriage returns are dropped and line feeds become " | ", so each entry stays on one
		// line.
		return s == null ? "" : s.Replace("\r", "").Replace("\n", " | ");
	}

	// Position, active state and the public members of each component.
	static string Inspect(GameObject go) {
		StringBuilder sb = new StringBuilder();
		sb.Append(PathOf(go.transform) + "  active " + go.activeInHierarchy + " (self " + go.activeSelf + ")  position " + go.transform.position
			+ "  children " + go.transform.childCount);
		foreach (Component c in go.GetComponents<Component>()) {
			// Position is already in the header, so the Transform is skipped.
			if (c is Transform) continue;
			sb.Append("\n  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
			foreach (MemberInfo m in Members(c.GetType())) {
				string v;
				// A getter that throws shows as the exception's type name, unwrapped from
				// reflection's wrapper when there is one.
				try { v = Format(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c), 0); } catch (Exception e) { v = "(" + (e.InnerException ?? e).GetType().Name + ")"; }
				sb.Append("\n    " + m.Name + " = " + v);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Members declared on these engine and network base classes are left out, so only the
	/// component's own members are listed.
	/// </summary>
	static readonly Type[] baseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Photon.MonoBehaviour), typeof(Photon.PunBehaviour) };

	static IEnumerable<MemberInfo> Members(Type t) {
		BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
		foreach (FieldInfo f in t.GetFields(flags)) if (!baseTypes.Contains(f.DeclaringType)) yield return f;
		foreach (PropertyInfo p in t.GetProperties(flags))
			if (!baseTypes.Contains(p.DeclaringType) && p.CanRead && p.GetIndexParameters().Length == 0) yield return p;
	}

	static string Format(object v, int depth) {
		// Engine objects are tested first: a destroyed one is not a null reference, yet the
		// engine's == calls it null.
		if (v is Object o) {
			if (o == null) return "null";
			return o is Component c ? c.gameObject.name + " (" + c.GetType().Name + ")" : o.name + " (" + o.GetType().Name + ")";
		}
		if (v == null) return "null";
		if (v is string s) return "\"" + OneLine(s) + "\"";
		// Up to three decimals with no trailing zeros: 1.23456 prints as "1.235", 2 as "2".
		if (v is float fl) return fl.ToString("0.###", C);
		if (v is Delegate || v is UnityEngine.Events.UnityEventBase) return v.GetType().Name;
		Type t = v.GetType();
		if (t.IsPrimitive || t.IsEnum || v is decimal) return Convert.ToString(v, C);
		// Other structs, such as Vector3, use their own ToString.
		if (t.IsValueType) return v.ToString();
		// Nesting stops two levels down: items inside items print only their type name.
		if (depth > 1) return t.Name;
		if (v is IDictionary d) {
			List<string> kv = new List<string>();
			foreach (DictionaryEntry e in d) kv.Add(Format(e.Key, depth + 1) + ": " + Format(e.Value, depth + 1));
			return "{" + string.Join(", ", kv) + "}";
		}
		if (v is IEnumerable items) {
			List<string> l = items.Cast<object>().Select(x => Format(x, depth + 1)).ToList();
			// At most 12 items are shown, then the count: 20 items print 12 and ", ... (20)".
			return "[" + string.Join(", ", l.Take(12)) + (l.Count > 12 ? ", ... (" + l.Count + ")" : "") + "]";
		}
		if (!t.IsSerializable) return v.ToString();
		// A serializable class prints its public fields, each formatted one level deeper.
		return "{" + string.Join(", ", t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(v), depth + 1))) + "}";
	}

	// The network stand-in's other players.
	static string Remote(string[] w) {
		string usage = "usage: remote open REGION ROOM MAP MODE [MAXPLAYERS] [KEY=VALUE ...] [PLAYER ...] | join NAME TEAM | set NAME KEY VALUE | spawn NAME X Y Z | leave NAME | room";
		// `remote room` is the one form with no third word.
		if (w.Length == 2 && w[1] == "room") {
			Room r = PhotonNetwork.room;
			if (r == null) return "not in a room";
			string text = r.name + " " + r.playerCount + "/" + r.maxPlayers + " " + Format(r.customProperties, 0);
			foreach (PhotonPlayer pl in PhotonNetwork.playerList)
				text += "\n  " + pl.name + (pl.isLocal ? " (local)" : "") + (pl.isMasterClient ? " (master)" : "") + " " + Format(pl.customProperties, 0);
			return text;
		}
		if (w.Length < 3) return usage;
		if (w[1] == "open") {
			if (w.Length < 6) return usage;
			CloudRegionCode region;
			// "as" is taken as "asia"; the region parses ignoring case.
			if (!Enum.TryParse(w[2] == "as" ? "asia" : w[2], true, out region)) return "no region " + w[2];
			int max = 8, i = 6;
			// A failed TryParse sets max to 0, hence the reset to 8; the word at 6 is then not
			// used up and is read as a KEY=VALUE or a player name.
			if (w.Length > 6 && int.TryParse(w[6], out max)) i = 7;
			else max = 8;
			Hashtable props = new Hashtable();
			props["MapName"] = w[4];
			props["RoundDuration"] = 10;
			props["GameMode"] = w[5];
			props["Password"] = "";
			props["Version"] = VersionChecker.instance != null ? VersionChecker.instance.currentVersion : 1;
			List<string> names = new List<string>();
			for (; i < w.Length; i++) {
				int eq = w[i].IndexOf('=');
				// A word with "=" after its first character sets or overrides a room property, its
				// value parsed by Value; any other word names a player.
				if (eq > 0) props[w[i].Substring(0, eq)] = Value(w[i].Substring(eq + 1));
				else names.Add(w[i]);
			}
			if (names.Count == 0) names.Add("Host");
			Room room = PhotonCloud.OpenRoom(region, w[3], props, max, names.ToArray());
			return "room " + room.name + " open in " + region + ": " + room.playerCount + "/" + room.maxPlayers;
		}
		if (w[1] == "join") {
			if (w.Length < 4) return usage;
			Hashtable props = new Hashtable();
			props["TeamName"] = w[3];
			props["level"] = 1;
			props["Kills"] = 0;
			props["Deaths"] = 0;
			props["Ping"] = 50;
			// Kept by the typed name so later commands find this player.
			others[w[2]] = PhotonCloud.JoinLocalRoom(w[2], props);
			return w[2] + " joined " + PhotonNetwork.room.name;
		}
		PhotonPlayer p;
		// Players not made by `join` are looked up by name among the room's other players.
		if (!others.TryGetValue(w[2], out p)) p = PhotonNetwork.otherPlayers.FirstOrDefault(o => o.name == w[2]);
		if (p == null) return "no remote player " + w[2] + " in the local room";
		switch (w[1]) {
		case "set": {
			if (w.Length < 5) return usage;
			Hashtable props = new Hashtable();
			props[w[3]] = Value(w[4]);
			PhotonCloud.SetPlayerProperties(p, props);
			return "";
		}
		case "spawn": {
			if (w.Length < 6) return usage;
			// Spawns the match's player prefab, or "Player" when there is no match menu.
			string prefab = RoomMultiplayerMenu.instance != null ? RoomMultiplayerMenu.instance.playerPrefab : "Player";
			Vector3 at = new Vector3(float.Parse(w[3], C), float.Parse(w[4], C), float.Parse(w[5], C));
			GameObject go = PhotonCloud.InstantiateFor(p, prefab, at, Quaternion.identity);
			return "spawned " + PathOf(go.transform) + " for " + w[2];
		}
		case "leave":
			others.Remove(w[2]);
			// The player is dropped from the dictionary before leaving, so its name is free for
			// another join.
			PhotonCloud.Leave(p);
			return w[2] + " left";
		}
		return usage;
	}

	static object Value(string s) {
		int i;
		float f;
		bool b;
		// Tried in this order, so "3" is an int, "3.5" a float, "True" or "false" a bool, and
		// anything else stays a string.
		if (int.TryParse(s, NumberStyles.Integer, C, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, C, out f)) return f;
		if (bool.TryParse(s, out b)) return b;
		return s;
	}
}
