/*
 * A stepper over a list of AI counts: Next and Previous move index within numbers, update the
 * label and push the chosen value into ConnectMenu.instance.maxAi. A startIndex of -1 leaves index
 * at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListHandlerMaxAi : MonoBehaviour
{
	public Text text;
	public int startIndex = -1;
	public int[] numbers;
	int index;

	void Awake () 
	{
		if(startIndex== -1)
		{
			if(numbers.Length != 0)
				text.text = numbers[0].ToString();
			else
				text.text = string.Empty;
		}
		else
		{
			index = startIndex;
			text.text = numbers[index].ToString();
		}

		ConnectMenu.instance.maxAi=numbers[index];
	}

	void OnEnable()
	{
		// Sends the current choice again whenever this object is enabled.
		ConnectMenu.instance.maxAi=numbers[index];
	}


	public void Next()
	{
		if(index  != numbers.Length-1)
		{
			index++;
			text.text = numbers[index].ToString();
			ConnectMenu.instance.maxAi=numbers[index];
		}
	}

	public void Previous()
	{
		if(index  != 0 && index != numbers.Length)
		{
			index--;
			text.text = numbers[index].ToString();
			ConnectMenu.instance.maxAi=numbers[index];
		}
	}

}
