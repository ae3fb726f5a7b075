// Stands in for the game's HTTP sign-in server: runs SignInServer until SIGTERM or Ctrl+C.
// Usage: SignIn [port, default 8085] [accounts file, default accounts.json]
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SignIn {
	internal static class Program {
		static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
			string dataFile = args.Length > 1 ? args[1] : "accounts.json";
			ManualResetEventSlim done = new ManualResetEventSlim();
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
			using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); })) {
				SignInServer.Start(port, dataFile).Wait();
				Console.WriteLine("Sign-in stand-in listening on 127.0.0.1:" + port + ", accounts in " + System.IO.Path.GetFullPath(dataFile));
				done.Wait();
				SignInServer.Stop();
				Console.WriteLine("Sign-in stand-in stopped");
			}
		}
	}
}
