// The scenes of the game, registered with the engine by name in build order: the menus, one map
// scene per map name and the empty singleplayer menu.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes {
	public static readonly string[] Maps = { "Desert", "Harbor", "Village" };
	public static readonly List<string> Names = new List<string>();

	public static void RegisterAll() {
		Names.Clear();
		Prefabs.RegisterAll();
		MenuScenes.RegisterPrefabs();
		Register("LOGIN", MenuScenes.LoginScene);
		Register("Main", MenuScenes.MainScene);
		foreach (string map in Maps) {
			string name = map;
			Register(name, () => MapScene.Build(name));
		}
		Register("Singleplayer menu", () => { });
	}

	static void Register(string name, System.Action build) {
		Names.Add(name);
		EngineHost.RegisterScene(name, build);
	}
}
