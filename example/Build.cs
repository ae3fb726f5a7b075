// Small helpers that lay out objects in code, as the engine's editor would for a scene or a prefab.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build {
	// A new object under parent (or at the scene root); active itself unless told otherwise.
	public static GameObject Obj(string name, Transform parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	// A new object with one component.
	public static T Add<T>(string name, Transform parent) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "") {
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static InputField Field(string name, Transform parent) {
		return Add<InputField>(name, parent);
	}

	public static Button Button(string name, Transform parent, UnityAction onClick) {
		GameObject go = Obj(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	// The settings controls of the lobby and of the match menu: quality text and steppers, the
	// sensitivity slider, the keyboard styles.
	public static Slider Settings(Transform parent, out Text quality) {
		quality = Text("Quality", parent);
		Modifier("QualityNext", parent, SettingsModifierType.NextQual);
		Modifier("QualityPrevious", parent, SettingsModifierType.PrevQual);
		Slider sensitivity = Modifier("Sensitivity", parent, SettingsModifierType.SetSensitivity).gameObject.AddComponent<Slider>();
		Modifier("WASD", parent, SettingsModifierType.SetStyleWASD);
		Modifier("ZQSD", parent, SettingsModifierType.SetStyleZQSD);
		return sensitivity;
	}

	static SettingsModifier Modifier(string name, Transform parent, SettingsModifierType type) {
		GameObject go = Obj(name, parent);
		go.AddComponent<Image>();
		SettingsModifier m = go.AddComponent<SettingsModifier>();
		m.type = type;
		return m;
	}

	// A prefab: built inactive out of the scene, then kept in Resources under path.
	public static GameObject Prefab(string path, Action<GameObject> build) {
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		build(go);
		EngineHost.MakePrefab(go);
		go.SetActive(true);
		Resources.Register(path, go);
		return go;
	}
}
