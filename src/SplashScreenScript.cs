/*
 * Loads SkipScene after WaitTime seconds. Calling NextScene earlier, for example from a button,
 * loads it at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenScript : MonoBehaviour
{
    public string SkipScene = "Main Menu";
    public string[] AdScenes;
    public int WaitTime = 6;

    void Start ()
    {
        Invoke("NextScene", WaitTime);
    }

    public void NextScene()
    {
        Application.LoadLevel(SkipScene);
    }
}
