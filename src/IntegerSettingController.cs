/*
 * Steps one lobby setting, either round time or max players, through the option lists held on
 * ConnectMenu and shows the selected option. The index is stored on ConnectMenu, so it survives
 * this control being disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntegerSettingController : MonoBehaviour
{
	public SettingType type;

	public Text text;

	private void OnEnable()
	{
		Feed ();
	}

	/// <summary>
	/// The index stops at the last option: with four time options, an index of 3 stays 3.
	/// </summary>
	public void Next()
	{
		if (type == SettingType.RoundTime)
		{
			if (ConnectMenu.instance.roundDuration + 1 <= ConnectMenu.instance.timeOptions.Count - 1)
			{
				ConnectMenu.instance.roundDuration++;
			}
		}
		else if (ConnectMenu.instance.maxPlayers + 1 <= ConnectMenu.instance.maxPlayersOptions.Count - 1)
		{
			ConnectMenu.instance.maxPlayers++;
		}
		Feed ();
	}

	public void Previous()
	{
		if (type == SettingType.RoundTime)
		{
			if (ConnectMenu.instance.roundDuration - 1 >= 0)
			{
				ConnectMenu.instance.roundDuration--;
			}
		}
		else if (ConnectMenu.instance.maxPlayers - 1 >= 0)
		{
			ConnectMenu.instance.maxPlayers--;
		}
		Feed ();
	}

	public void Feed()
	{
		if (type == SettingType.RoundTime)
		{
			text.text = ConnectMenu.instance.timeOptions [ConnectMenu.instance.roundDuration].ToString ();
		} else
		{
			// If reading maxPlayersOptions fails, the index is reset to 0 and the read is tried
			// again.
			try
			{
				text.text = ConnectMenu.instance.maxPlayersOptions [ConnectMenu.instance.maxPlayers].ToString ();
			} catch
			{
				ConnectMenu.instance.maxPlayers = 0;
				text.text = ConnectMenu.instance.maxPlayersOptions [ConnectMenu.instance.maxPlayers].ToString ();
			}
		}
	}
}
