/*
 * Steps through an inspector list of player counts. It shows the selected count in text and writes
 * it to ConnectMenu.instance.maxPlayers on start, on enable, and on each Next or Previous. The
 * index stops at both ends rather than wrapping.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxPlayer : MonoBehaviour

{
    public Text text;
    public int[] numbers;
    /// <summary>
    /// -1 means start at the first number; any other value is used directly as the starting index.
    /// </summary>
    public int startIndex = -1;
    int index;

    void Start()
    {
        if (startIndex == -1)
        {
            if (numbers.Length != 0)
            {
                text.text = numbers[0].ToString();
            }
            else
            {
                text.text = string.Empty;
            }
        }
        else
        {
            index = startIndex;
            text.text = numbers[index].ToString();

           
        }
        ConnectMenu.instance.maxPlayers= numbers[index];
    }

    /// <summary>
    /// Unity runs OnEnable before Start, so on the first enable index is still 0.
    /// </summary>
    private void OnEnable()
    {
        text.text = numbers[index].ToString();
        ConnectMenu.instance.maxPlayers = numbers[index];
    }

    /// <summary>
    /// Next does nothing on the last number and Previous does nothing on the first: with 4 numbers,
    /// index stays between 0 and 3.
    /// </summary>
    public void Next()
    {
        if (index != numbers.Length - 1)
        {
            index++;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxPlayers = numbers[index];
        }
    }

    public void Previous()
    {
        if (index != 0 && index != numbers.Length)
        {
            index--;
            text.text = numbers[index].ToString();
            ConnectMenu.instance.maxPlayers = numbers[index];
        }
    }
}
