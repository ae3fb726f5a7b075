using UnityEngine;
using UnityEngine.UI;

public class LoginInterface : MonoBehaviour {


	//singelton
	public static LoginInterface instance;

	public Text Feedback;
	public GameObject Main;
	public GameObject Register;

	//Login
	public InputField Username;
	public InputField Password;
	
	//Register
	public InputField RegisterUsername;
	public InputField RegisterPassword;
	public InputField RegisterPasswordConfirm;


	void Awake()
	{
		instance = this;		
	}

	// Use this for initialization
	void Start () 
	{
		//if we have read the username from file, we autofill this for the player. 
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString("username")))
		{
			this.Username.text = PlayerPrefs.GetString("username");
		}

	}
	

	public void SetScreen(int screen)
	{
		switch(screen)
		{
		   	//Deactive everything
			case -1:
			Main.SetActive(false);
			Register.SetActive(false);
			break;
			
			//Default login screen
			case 0:
			Feedback.color = Color.white; 
			Feedback.text = "Please Login To Gain Rank And Unlock Gun  or Create an Account Using Only User And Password, No Need To Write Your Email - You Are Safe Here :)) , Play As Guest is not recomendable because not be able to play with Powerful Guns !!";
			Main.SetActive(true);
			Register.SetActive(false);
			break;
			
			//Register new account window
			case 1:
			Feedback.text = "Fill all the fields to create your account";
			Main.SetActive(false);
			Register.SetActive(true);
			break;
		}
	}
}
