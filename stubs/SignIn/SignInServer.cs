// Stands in for the game's HTTP sign-in server (register, login, push, leaderboard, getposition, recover).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace SignIn {
	internal class StoredAccount {
		public string Username { get; set; }
		public string Password { get; set; }
		public string Token { get; set; }
		public int Level { get; set; } = 1;
		public int Exp { get; set; }
		public int Kills { get; set; }
		public int Deaths { get; set; }
		public int GamesPlayed { get; set; }
		public int GamesWon { get; set; }
		public int GamesLost { get; set; }
		public int ZombieKills { get; set; }
		public int BotKills { get; set; }
	}

	public static class SignInServer {
		static readonly object gate = new object();
		static List<StoredAccount> accounts = new List<StoredAccount>();
		static string file;
		static TcpListener listener;

		// Listens on 127.0.0.1:port and returns once listening; requests are served in the background until Stop.
		public static Task Start(int port, string dataFile) {
			lock (gate) {
				file = Path.GetFullPath(dataFile);
				accounts = File.Exists(file) ? JsonSerializer.Deserialize<List<StoredAccount>>(File.ReadAllText(file)) : new List<StoredAccount>();
			}
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			listener = l;
			_ = AcceptLoop(l);
			return Task.CompletedTask;
		}

		public static void Stop() {
			TcpListener l = listener;
			listener = null;
			if (l != null) l.Stop();
		}

		static async Task AcceptLoop(TcpListener l) {
			while (true) {
				TcpClient c;
				try { c = await l.AcceptTcpClientAsync(); } catch (Exception) { return; }
				_ = Task.Run(() => Serve(c));
			}
		}

		static async Task Serve(TcpClient client) {
			using (client) {
				try {
					NetworkStream s = client.GetStream();
					MemoryStream data = new MemoryStream();
					byte[] chunk = new byte[4096];
					int headEnd = -1;
					while (headEnd < 0) {
						int n = await s.ReadAsync(chunk, 0, chunk.Length);
						if (n == 0) return;
						data.Write(chunk, 0, n);
						headEnd = IndexOf(data.GetBuffer(), (int)data.Length, "\r\n\r\n");
					}
					string[] head = Encoding.Latin1.GetString(data.GetBuffer(), 0, headEnd).Split("\r\n");
					string[] line = head[0].Split(' ');
					if (line.Length < 2) return;
					int length = 0;
					foreach (string h in head.Skip(1)) {
						int colon = h.IndexOf(':');
						if (colon < 0) continue;
						string name = h.Substring(0, colon).Trim(), value = h.Substring(colon + 1).Trim();
						if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) length = int.Parse(value);
						if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase)) await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
					}
					int bodyStart = headEnd + 4;
					while (data.Length - bodyStart < length) {
						int n = await s.ReadAsync(chunk, 0, chunk.Length);
						if (n == 0) break;
						data.Write(chunk, 0, n);
					}
					string body = Encoding.UTF8.GetString(data.GetBuffer(), bodyStart, (int)Math.Min(length, data.Length - bodyStart));

					string target = line[1];
					int q = target.IndexOf('?');
					Dictionary<string, string> form = new Dictionary<string, string>();
					if (q >= 0) ParseForm(target.Substring(q + 1), form);
					ParseForm(body, form);
					string path = q >= 0 ? target.Substring(0, q) : target;
					string endpoint = path.Substring(path.LastIndexOf('/') + 1);

					string answer = Answer(endpoint, form);
					string status = answer == null ? "404 Not Found" : "200 OK";
					if (answer == null) answer = "Not found";
					Console.WriteLine(line[0] + " " + endpoint + Field(form, "username") + Field(form, "email") + Field(form, "id") + " -> " + answer);
					byte[] bytes = Encoding.UTF8.GetBytes(answer);
					string reply = "HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
					await s.WriteAsync(Encoding.ASCII.GetBytes(reply));
					await s.WriteAsync(bytes);
				} catch (Exception e) {
					Console.WriteLine("request failed: " + e.Message);
				}
			}
		}

		static string Field(Dictionary<string, string> form, string name) {
			string v;
			return form.TryGetValue(name, out v) ? " " + name + "=" + v : "";
		}

		static int IndexOf(byte[] buffer, int count, string text) {
			for (int i = 0; i + text.Length <= count; i++) {
				int j = 0;
				while (j < text.Length && buffer[i + j] == text[j]) j++;
				if (j == text.Length) return i;
			}
			return -1;
		}

		static void ParseForm(string text, Dictionary<string, string> form) {
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
				form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
			}
		}

		static string Get(Dictionary<string, string> form, string name) {
			string v;
			return form.TryGetValue(name, out v) ? v : "";
		}

		// Answers one request in the form the client parses; null for an unknown endpoint.
		static string Answer(string endpoint, Dictionary<string, string> form) {
			lock (gate) {
				switch (endpoint.ToLowerInvariant()) {
				case "register.php": return Register(Get(form, "username"), Get(form, "password"));
				case "login.php": return Login(Get(form, "username"), Get(form, "password"));
				case "push.php": return Push(form);
				case "leaderboard.php": return string.Concat(Ranking(Get(form, "id")).Select(a => string.Join(";", a.Username, a.Kills, a.Deaths, a.Level, a.GamesPlayed, a.GamesWon, a.GamesLost, a.ZombieKills, a.BotKills) + " "));
				case "getposition.php": {
					List<StoredAccount> ranking = Ranking("Played");
					return (ranking.FindIndex(a => Same(a.Username, Get(form, "username"))) + 1).ToString();
				}
				case "recover.php": {
					string email = Get(form, "email");
					return accounts.Any(a => Same(a.Username, email)) ? "Recovery accepted for " + email + " (this stand-in sends no mail)." : "Unsuccessful.";
				}
				default: return null;
				}
			}
		}

		static bool Same(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		static string Register(string username, string password) {
			if (username == "" || password == "") return "Error: username and password are required.";
			if (accounts.Any(a => Same(a.Username, username))) return "Username already used.";
			accounts.Add(new StoredAccount { Username = username, Password = password });
			Save();
			return "Registered Successfully";
		}

		static string Login(string username, string password) {
			StoredAccount a = accounts.FirstOrDefault(x => Same(x.Username, username) && x.Password == password);
			if (a == null) return "incorrect";
			a.Token = Guid.NewGuid().ToString("N");
			Save();
			return string.Join(";", "success", a.Token, a.Username, a.Level, a.Exp, a.Kills, a.Deaths, a.GamesPlayed, a.GamesWon, a.GamesLost, a.ZombieKills, a.BotKills);
		}

		static string Push(Dictionary<string, string> form) {
			string token = Get(form, "token");
			StoredAccount a = accounts.FirstOrDefault(x => token != "" && x.Token == token);
			if (a == null) return "Error: unknown token.";
			a.Level = Number(form, "level", a.Level);
			a.Exp = Number(form, "exp", a.Exp);
			a.Kills = Number(form, "kills", a.Kills);
			a.Deaths = Number(form, "deaths", a.Deaths);
			a.GamesPlayed = Number(form, "gamesPlayed", a.GamesPlayed);
			a.GamesWon = Number(form, "gamesWon", a.GamesWon);
			a.GamesLost = Number(form, "gamesLost", a.GamesLost);
			a.ZombieKills = Number(form, "zombieKills", a.ZombieKills);
			a.BotKills = Number(form, "botKills", a.BotKills);
			Save();
			return "Progress saved.";
		}

		// A sent number as a whole number (exp comes as a float's text), else the old value.
		static int Number(Dictionary<string, string> form, string name, int old) {
			double d;
			string v = Get(form, name).Replace(',', '.');
			return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)Math.Floor(d) : old;
		}

		// Best first by the field the id names: Played (the client's default), Won, Lost, Kills, Deaths, Level, Exp, Zombie(Kills), Bot(Kills).
		static List<StoredAccount> Ranking(string id) {
			string key = id.ToLowerInvariant().Replace("games", "");
			Func<StoredAccount, int> by =
				key.StartsWith("won") ? a => a.GamesWon :
				key.StartsWith("lost") ? a => a.GamesLost :
				key.StartsWith("kill") ? a => a.Kills :
				key.StartsWith("death") ? a => a.Deaths :
				key.StartsWith("level") ? a => a.Level :
				key.StartsWith("exp") ? a => a.Exp :
				key.StartsWith("zombie") ? a => a.ZombieKills :
				key.StartsWith("bot") ? a => a.BotKills :
				a => a.GamesPlayed;
			return accounts.OrderByDescending(by).ThenBy(a => a.Username, StringComparer.OrdinalIgnoreCase).ToList();
		}

		static void Save() {
			File.WriteAllText(file, JsonSerializer.Serialize(accounts, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
