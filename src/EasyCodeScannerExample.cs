/*
 * Demo screen for EasyCodeScanner. Start initializes the scanner and subscribes three callbacks,
 * and OnDestroy removes them. A GUI button launches scanning, and scanner or decoder results
 * overwrite the text in the on-screen area.
 */
using UnityEngine;

public class EasyCodeScannerExample : MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share it. Start clears it, and the text area both shows it and
	/// writes user edits back into it.
	/// </summary>
	static string dataStr;
	public Renderer PlaneRender;
	void Start()
	{
		dataStr = string.Empty;
		EasyCodeScanner.Initialize ();
		EasyCodeScanner.OnScannerMessage += onScannerMessage;
		EasyCodeScanner.OnScannerEvent += onScannerEvent;
		EasyCodeScanner.OnDecoderMessage += onDecoderMessage;
	}
	void OnDestroy()
	{
		EasyCodeScanner.OnScannerMessage -= onScannerMessage;
		EasyCodeScanner.OnScannerEvent -= onScannerEvent;
		EasyCodeScanner.OnDecoderMessage -= onDecoderMessage;
	}
	public void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
	}
	void OnGUI()
	{
		if (GUI.Button (new Rect (10, 125, 300, 100), "Launch scanner")) {
			EasyCodeScanner.launchScanner(true, "Scanning...", -1, true);
		}

		dataStr = GUI.TextArea (new Rect (10, 275, 300, 100), dataStr);
	}
	void onScannerMessage(string data)
	{	
		Debug.Log ("EasyCodeScannerExample - onScannerMessage data=:" +data);
		dataStr = data;
	}
	void onScannerEvent(string eventStr)
	{
		Debug.Log ("EasyCodeScannerExample - onScannerEvent:" +eventStr);
	}
	void onDecoderMessage(string data)
	{
		Debug.Log ("EasyCodeScannerExample - onDecoderMessage data:" +data);
		dataStr = data;

	}
}
