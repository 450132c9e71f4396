/*
 * Time-lock editor with three tap-to-cycle digits: one for hours and two for minutes. When a lock
 * is set, Start restores the digits and the saved description from PlayerPrefs, and Update redraws
 * the digit labels every frame. right_Button converts the digits to seconds and saves them with
 * the password under the same "password" and "Parent_lock" keys the UI_sheZhi screen uses, along
 * with the digits and the display text. A save needs the typed password to match the saved one, or
 * any non-empty password when none is saved yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class Set_Time : MonoBehaviour
{

	private int First_Button_2_num;

	private int Second_Button_1_num;

	private int Second_Button_2_num;

	private GameObject First_Button_2;

	private GameObject Second_Button_1;

	private GameObject Second_Button_2;

	private GameObject Placeholder_Input;

	public InputField password_InputField;

	public Text DownText;

	private int time_Set;

	private string password1;

	private string time_show;

	// Use this for initialization
	void Start ()
	{

		First_Button_2 = GameObject.Find("First_Button_2");

		Second_Button_1 = GameObject.Find("Second_Button_1");

		Second_Button_2 = GameObject.Find("Second_Button_2");
		
		Placeholder_Input = GameObject.Find("Placeholder_password");

		password_InputField.inputType = InputField.InputType.Password;
		
		if(PlayerPrefs.GetString("password") == string.Empty) {
			
			Placeholder_Input.GetComponent<Text>().text = "请设置密码";
			
		}
		
		else {
			
			Placeholder_Input.GetComponent<Text>().text = "请输入密码";
			
		}
		
		Debug.Log(PlayerPrefs.GetInt("Parent_lock") + "          ttt        " + PlayerPrefs.GetString("Show_time"));

		// The digits are restored only when a lock is on and a description exists; otherwise they
		// keep their default of 0.
		if(PlayerPrefs.GetInt("Parent_lock") != 1000000000 && PlayerPrefs.GetString("Show_time") != string.Empty) {
			
			DownText.text = "当前时间锁为" + PlayerPrefs.GetString("Show_time");

			First_Button_2_num = PlayerPrefs.GetInt("first_num");

			Second_Button_1_num = PlayerPrefs.GetInt("second_num");

			Second_Button_2_num = PlayerPrefs.GetInt("second_num_2");

			}

			else {

				DownText.text = "当前未设置时间锁";
			}

		First_Button_2.GetComponentInChildren<Text>().text = First_Button_2_num.ToString();

		Second_Button_1.GetComponentInChildren<Text>().text = Second_Button_1_num.ToString();

		Second_Button_2.GetComponentInChildren<Text>().text = Second_Button_2_num.ToString();


	}

	void Update() {

		Input_Back_Button();

		// Redrawing here means the three _Set methods only need to change the counters.
		First_Button_2.GetComponentInChildren<Text>().text = First_Button_2_num.ToString();

		Second_Button_1.GetComponentInChildren<Text>().text = Second_Button_1_num.ToString();

		Second_Button_2.GetComponentInChildren<Text>().text = Second_Button_2_num.ToString();
		
	}


	public void First_Button_2_Set() {

		// Cycles 0 to 9 and wraps back to 0 on the tenth tap.
		First_Button_2_num++;

		if(First_Button_2_num > 9) {

			First_Button_2_num = 0;
		}

	}

	public void Second_Button_1_Set() {
	
		Second_Button_1_num++;

		// Tens of minutes cycle only 0 to 5, so the minutes part never goes above 59.
		if(Second_Button_1_num > 5) {

			Second_Button_1_num = 0;
		}

	}

	public void Second_Button_2_Set() {
		
		Second_Button_2_num++;

		if(Second_Button_2_num > 9) {

			Second_Button_2_num = 0;
		}

	}

	
	void Input_Back_Button() {
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			
			Application.LoadLevel("shouye");
			
		}
	}
	public void right_Button()
	{
		password1 = password_InputField.text;

		// Converts hours, tens of minutes and minutes to seconds. Digits 1, 3, 5 give 3600 + 1800
		// + 300 = 5700, and the largest setting, 9, 5, 9, gives 35940.
		time_Set = First_Button_2_num * 60 * 60 + Second_Button_1_num * 10 * 60 + Second_Button_2_num * 60;

		// The two minute digits are joined as text, so 1, 0, 5 shows "05" between the hour and
		// minute markers.
		time_show = First_Button_2_num.ToString() + "小时" + Second_Button_1_num.ToString() + Second_Button_2_num.ToString() + "分钟";

		Debug.Log(time_Set);

		if (PlayerPrefs.GetString("password") == string.Empty)
		{
			if (password1 != string.Empty)
			{

				// The digits are saved beside the seconds so that Start can restore the buttons.
				PlayerPrefs.SetInt("first_num", First_Button_2_num);

				PlayerPrefs.SetInt("second_num", Second_Button_1_num);

				PlayerPrefs.SetInt("second_num_2", Second_Button_2_num);

				PlayerPrefs.SetInt("Parent_lock", time_Set);

				PlayerPrefs.SetString("password", password1);

				PlayerPrefs.SetString("Show_time", time_show);

				password_InputField.text = string.Empty;

				DownText.text = "时间锁设置成功，您的密码为" +  PlayerPrefs.GetString("password");

			}
			else
			{

				password_InputField.text = string.Empty;

				DownText.text = "密码不能为空";
			}
		} else if (password1 == PlayerPrefs.GetString("password"))
		{
			if (password1 != string.Empty)
			{

				PlayerPrefs.SetInt("first_num", First_Button_2_num);

				PlayerPrefs.SetInt("second_num", Second_Button_1_num);

				PlayerPrefs.SetInt("second_num_2", Second_Button_2_num);

				PlayerPrefs.SetInt("Parent_lock", time_Set);

				PlayerPrefs.SetString("password", password1);

				PlayerPrefs.SetString("Show_time", time_show);

				password_InputField.text = string.Empty;

				DownText.text = "时间锁" + time_show + "设置成功！";

			}
			
		}  
		
		else if (password1 == string.Empty) {
			
			// Reached when a password is saved and the input is empty; the field is not cleared
			// because it is already empty.
			DownText.text = "密码不能为空";
		}

		else
		{

			// Wrong non-empty password: nothing is saved and the field is cleared.
			password_InputField.text = string.Empty;

			DownText.text = "密码输入错误";
		}
	}	


	public void back_Button()  {
		
		Application.LoadLevel("shouYe"); 
		
	} 
}
