/*
 * Shows timed feedback popups from a single instance that survives scene loads. ShowPopup sets the
 * text and resets the timer. Update counts time while the popup is active and hides it once timer
 * reaches hideAt. Calling ShowPopup while a popup is open restarts its countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feedback : MonoBehaviour
{
    public static Feedback instance;
    public GameObject FeedbackObj;
    public Text FeedbackText;
    [HideInInspector]
    public float timer = 0f;

    [HideInInspector]
    public float hideAt = 0f;

    
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        GetComponent<Canvas>().sortingOrder = 2;
        if (FeedbackObj.activeInHierarchy)
        {
            
                timer += Time.deltaTime;
                // hideAt holds the duration in seconds, so a duration of 0 hides the popup on the
                // next frame it is active.
                if (timer >= hideAt)
                {
                    FeedbackObj.SetActive(false);
                }
            
        }
    }

    public static void ShowPopup(string msg, float duration)
    {
        instance.FeedbackObj.SetActive(true);
        instance.FeedbackText.text = msg;
        instance.timer = 0;
        instance.hideAt = duration;
    }

    public static void ClosePopup()
    {
        instance.FeedbackObj.SetActive(false);
    }
}
