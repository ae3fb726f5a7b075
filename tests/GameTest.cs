// Shared set-up of the tests: each test starts from a reset engine, network and PlayerPrefs file in a
// temporary folder; the sign-in stand-in runs once on a free loopback port with the HTTP proxy pointed at it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	static int signInPort;
	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

	protected GameTest() {
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		EngineHost.Reset();
	}

	// Starts the sign-in stand-in once, on a free loopback port, and sends the game's addresses to it.
	protected static void UseSignIn() {
		if (signInPort == 0) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			signInPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string data = Path.Combine(Path.GetTempPath(), "accounts-" + Guid.NewGuid().ToString("N") + ".json");
			SignIn.SignInServer.Start(signInPort, data).Wait();
		}
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + signInPort);
	}

	// Steps frames of 1/60 s.
	protected static void Frames(int count) {
		for (int i = 0; i < count; i++) EngineHost.Step(1 / 60f);
	}

	// Steps frames until the condition holds (web answers arrive on their own thread), at most a few seconds.
	protected static bool Until(Func<bool> condition, int milliseconds = 5000) {
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while (!condition()) {
			if (DateTime.Now > end) return false;
			EngineHost.Step(1 / 60f);
			Thread.Sleep(1);
		}
		return true;
	}

	// What the program prints (Debug.Log, Application.OpenURL...) while act runs.
	protected static string Log(Action act) {
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try {
			act();
		} finally {
			Console.SetOut(console);
		}
		return log.ToString();
	}

	public void Dispose() {
		EngineHost.Reset();
		File.Delete(prefsFile);
	}
}
