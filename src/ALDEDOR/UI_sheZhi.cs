/*
 * Parent time-lock settings screen that keeps a password and a lock length, in seconds, in
 * PlayerPrefs under "password" and "Parent_lock". Start picks the first layout from those saved
 * values. A minutes option button fills time_Set and opens the password panel, and right_Button
 * then creates or checks the password and saves the length. Update rewrites the prompt every
 * frame, so the status line you see is whatever the button methods left once the password field is
 * empty. Open_Button stores 1000000000 as the lock value, and Start shows the off layout when it
 * reads that value back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  ALDEDOR{


public class UI_sheZhi : MonoBehaviour
{

	private GameObject fours_Button;
	
	private GameObject password_Setting;

	public InputField time_InputField;

	public InputField password_InputField;

	public Text UpText;
	
	public Text DownText;


	/// <summary>
	/// Set by any of the four option buttons and cleared nowhere in this class, so after one choice
	/// kongbai_Button closes the panels only when the time field is empty.
	/// </summary>
	private bool isbutton_Down;

	/// <summary>
	/// Chosen lock length in seconds. It stays 0 until an option is picked, and 0 is what
	/// right_Button saves in that case.
	/// </summary>
	private int time_Set;

	private GameObject On_Button;

	private GameObject Off_Button;

	private GameObject shezi_show;

	private string password1;

	// Use this for initialization
	void Start ()
	{
        fours_Button = GameObject.Find("fours_Button");

		password_Setting = GameObject.Find("password_Setting");

		shezi_show = GameObject.Find("shezi_show");

		On_Button = GameObject.Find("On_Button");

		Off_Button = GameObject.Find("Off_Button");

		Off_Button.SetActive(false);

		password_InputField.inputType = InputField.InputType.Password;

		if (fours_Button != null) {

			fours_Button.SetActive (false);
				}

			password_Setting.SetActive (false);

		// An empty saved password means no lock has been created yet, whatever Parent_lock holds.
		if (PlayerPrefs.GetString ("password") == string.Empty) {
	
			DownText.text = "未设置时间锁";
	
		} 
		
		else {
		
			if(PlayerPrefs.GetInt("Parent_lock") == 1000000000) {
				
				DownText.text = "未设置时间锁";

				shezi_show.SetActive(false);

				On_Button.SetActive(false);

				Off_Button.SetActive(true);
			}

			else{

				shezi_show.SetActive(true);

				On_Button.SetActive(true);

				Off_Button.SetActive(false);

			// The saved seconds are shown as whole minutes, for example 2700 / 60 = 45.
			DownText.text = "当前时间锁为：" + (PlayerPrefs.GetInt("Parent_lock")/60).ToString() + "分钟";
			
		}
		}
			
		}

	void Update()
	{

		Input_Back_Button();

		

		if(PlayerPrefs.GetString("password") == string.Empty) {
			
			UpText.text = "请设置密码";

		}

		else {

			UpText.text = "请输入密码";

		}	

		// Any typed text replaces the status line every frame. right_Button clears the field after
		// each result so that its message stays visible.
		if(password_InputField.text != string.Empty) {

			DownText.text = "正在输入密码";

		}

		if(isbutton_Down && DownText.text == "密码设置正确"){
			
			DownText.text = "时间锁" + (PlayerPrefs.GetInt("Parent_lock")/ 60).ToString() + "分钟设置完成";

			Debug.Log(DownText.text);


		}
	}

		void Input_Back_Button() {
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			
			Application.LoadLevel("shouye");
			
		}
	}



public void xiaLa_Button()
{
	fours_Button.SetActive(true);

		password_Setting.SetActive(false);
}

public void kongbai_Button()
{
    // A tap on the blank area closes both panels only while no time has been chosen.
    if (time_InputField.text == string.Empty || isbutton_Down == false)
    {

        fours_Button.SetActive(false);

			password_Setting.SetActive(false);

        time_InputField.text = string.Empty;
    }
}

public void one_Button()
{
            time_InputField.text = "15分钟";

            time_Set = 900;

        fours_Button.SetActive(false);

			password_Setting.SetActive(true);

		isbutton_Down = true;

	
}

public void two_Button()
{
        time_InputField.text = "30分钟";

       time_Set = 1800;

        fours_Button.SetActive(false);

			password_Setting.SetActive(true);
			
		isbutton_Down = true;


	}

public void three_Button()
{
        time_InputField.text = "45分钟";

        time_Set = 2700;

        fours_Button.SetActive(false);

			password_Setting.SetActive(true);

		isbutton_Down = true;

}

public void four_Button()
{
		time_InputField.text = "60分钟";

		time_Set = 3600;

        fours_Button.SetActive(false);

			password_Setting.SetActive(true);

		isbutton_Down = true;


}

public void back_Button()
{

	Application.LoadLevel("shouYe");


}

public void right_Button() {

			// If no password is saved yet, any non-empty text typed here becomes the password.
			// Otherwise the text must match the saved one before the length is overwritten.
			password1 = password_InputField.text;

			

			if (PlayerPrefs.GetString("password") == string.Empty)
			{
				// For empty input this only shows the empty-password message; the save below is
				// skipped by its own check.
				password_Check();

				if (password1 != string.Empty)
				{


					PlayerPrefs.SetInt("Parent_lock", time_Set);

					PlayerPrefs.SetString("password", password1);

					password_InputField.text = string.Empty;
					
					password_Setting.SetActive(false);


					DownText.text = "时间锁设置成功，您的密码为" +  PlayerPrefs.GetString("password");

				}
				
			} else {

				password_Check();

				
				if (password1 == PlayerPrefs.GetString("password"))
				{
					if (password1 != string.Empty)
					{


						PlayerPrefs.SetInt("Parent_lock", time_Set);

						PlayerPrefs.SetString("password", password1);

						password_InputField.text = string.Empty;

						password_Setting.SetActive(false);


						DownText.text = "时间锁" + (PlayerPrefs.GetInt("Parent_lock")/60).ToString() + "分钟设置完成";


					}
				}  else if (password1 != string.Empty)
				{
					
					// Reached only for non-empty input that differs from the saved password, so
					// the saved length is left unchanged.
					password_InputField.text = string.Empty;
					
					DownText.text = "密码输入错误";
				}
			}
}
		
		void password_Check() {
			
			if (password1 == string.Empty) {
				
				password_InputField.text = string.Empty;
				
				DownText.text =  "密码不能为空";
			}
			
			
		}

	public void Open_Button() {

		On_Button.SetActive(false);

		Off_Button.SetActive(true);

		shezi_show.SetActive(false);

		// Close_Button does not restore the earlier value, so the lock keeps this value until
		// right_Button saves a new length.
		PlayerPrefs.SetInt("Parent_lock",1000000000);

		DownText.text = "未设置时间锁";
		
	}

	public void Close_Button() {

			On_Button.SetActive(true);
			
			Off_Button.SetActive(false);
			
			shezi_show.SetActive(true);
	}

}

}
