/*
 * OpenAd opens the store URL for the static ActiveStore, falling back to the iOS URL, and then
 * loads NextSceneName just as NextScene does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashAd : MonoBehaviour
{
    public static Store ActiveStore = Store.IOS;
    public string GoogleURL;
    public string AmazonURL;
    public string IOSURL;
    public static string NextSceneName = "Main Menu";

	void Start ()
    {
        
	}
	
	void Update ()
    {
		
	}

    /// <summary>
    /// NextSceneName is static, so a change made from anywhere applies to every SplashAd.
    /// </summary>
    public void NextScene()
    {
        Application.LoadLevel(NextSceneName);
    }

    public void OpenAd()
    {
        switch (ActiveStore)
        {
            case Store.Google:
                Application.OpenURL(GoogleURL);
                break;
            case Store.Amazon:
                Application.OpenURL(AmazonURL);
                break;
            case Store.IOS:
                Application.OpenURL(IOSURL);
                break;
            default:
                Application.OpenURL(IOSURL);
                break;
        }
        NextScene();
    }
}
