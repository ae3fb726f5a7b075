/// <summary>
/// Describes possible modifications to current settings
/// </summary>
public enum SettingsModifierType
{
	/// <summary>
	/// To set previous graphics quality
	/// </summary>
	PrevQual,
	/// <summary>
	/// To set next graphics quality
	/// </summary>
	NextQual,
	/// <summary>
	/// Sets mouse sensitivity
	/// </summary>
	SetSensitivity,
	/// <summary>
	/// Sets WASD as keyboard style
	/// </summary>
	SetStyleWASD,
	/// <summary>
	/// Sets ZQSD as keyboard style
	/// </summary>
	SetStyleZQSD
};
