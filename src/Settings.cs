/*
 * Holds mouse sensitivity, keyboard style and quality level. At start it loads saved values from
 * PlayerPrefs and pushes them to the lobby or in-game interface, as chosen by IsInGame. The
 * quality step methods and UpdateSensitivity write their results back to PlayerPrefs, and
 * SettingsModifier buttons reach them through the static instance.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
	public static Settings instance;
	public float Sensitivity = 1.5f;
	public float OriginalSensitivity;
	public bool IsInGame;
	public KeyboardStyle style;

	void Awake(){
		instance = this;
	}

	void Start(){
		OnStart();
	}

	public void OnStart(){
		
		// GetFloat returns 0 for a missing key, so 0 counts as no saved value and the default 1.5
		// is used; a saved value is clamped to 0.1–10.
		if(PlayerPrefs.GetFloat("sensitivity") != 0){
			Sensitivity = Mathf.Clamp(PlayerPrefs.GetFloat("sensitivity"), 0.1f, 10);
			OriginalSensitivity = Sensitivity;
			if(!IsInGame){
				// The lobby interface is null-checked, but the in-game branch below reads
				// IngameInterface.instance directly.
				if(LobbyInterface.instance != null){
					LobbyInterface.instance.Sensitivity.value = Sensitivity;
				}
			}else{
				IngameInterface.instance.Sensitivity.value = Sensitivity;
			}
		}else{
			Sensitivity = 1.5f;
			OriginalSensitivity = 1.5f;
			if(!IsInGame){
				if(LobbyInterface.instance != null){
					LobbyInterface.instance.Sensitivity.value = Sensitivity;
				}
			}else{
				IngameInterface.instance.Sensitivity.value = Sensitivity;
			}
		}

		if(PlayerPrefs.HasKey("quality")){
			QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
			ApplyFeedback();
		}else{
			// Without a saved choice, quality index 3 is applied.
			QualitySettings.SetQualityLevel(3);
			ApplyFeedback();
		}
			
	}

	public void ApplyFeedback(){
		if(!IsInGame){
			if(LobbyInterface.instance != null){
				// Shows the name of the active quality level by indexing QualitySettings.names.
				LobbyInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
			}
		}else{
			IngameInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
	}

	public void SetNextQualityLevel(){
		// The level is read back after the change and then saved, so the stored index matches the
		// label.
		QualitySettings.IncreaseLevel();
		if(!IsInGame){
			LobbyInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}else{
			IngameInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
	}

	public void SetPreviousQualityLevel(){
		QualitySettings.DecreaseLevel();
		if(!IsInGame){
			LobbyInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}else{
			IngameInterface.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
	}
	public void UpdateSensitivity(float sens){
		// For example, 12 becomes 10 and 0.05 becomes 0.1; OriginalSensitivity follows, and the
		// clamped value is saved.
		Sensitivity = Mathf.Clamp(sens, 0.1f, 10);
		OriginalSensitivity = Sensitivity;
		PlayerPrefs.SetFloat("sensitivity", Sensitivity);
	}
	/// <summary>
	/// The style is kept in memory only and is not written to PlayerPrefs.
	/// </summary>
	public void UpdateKeyboardStyle(KeyboardStyle s){
		style = s;
	}
}
