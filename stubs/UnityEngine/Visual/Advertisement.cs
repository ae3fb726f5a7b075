// Stands in for the ads service (UnityEngine.Advertisements): it initialises, and no ad is ever shown.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		static Advertisement() { EngineHost.Resetting += () => isInitialized = false; }
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }
	}
}
