using UnityEngine;

public class ScreenShotter : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			TakeScreenshot();
		}
	}

	void TakeScreenshot()
	{
		// The file name uses a random number, so a name can repeat and overwrite an earlier
		// screenshot.
		ScreenCapture.CaptureScreenshot(Random.Range(0, 9999999) + " Screenshot.png");
	}
}
