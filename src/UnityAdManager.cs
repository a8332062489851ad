/*
 * Keeps one ad manager alive across scene loads and shows Unity Monetization video ads. ShowAd
 * polls every 0.25 seconds until the "video" placement is ready and then shows it once, unless ads
 * were removed. ShowRewardAd polls every frame for "rewardedVideo" and passes AdCallbackHandler,
 * which grants a reward only when the ad finished. GiveReward adds a credit and, in the game and
 * wheel scenes, also grants a wheel spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;

public class UnityAdManager : MonoBehaviour
{
    [SerializeField] private string gameId_IOS = "000";
    [SerializeField] private string gameId_Android = "000";
    [SerializeField] private bool testMode = true;
    [SerializeField] AppStore appStore;

    private string gameId;
    private bool waitingForAd;

    void Awake()
    {
        // A second manager destroys its own object so that the first instance stays the only one.
        if (FindObjectsOfType<UnityAdManager>().Length > 1)
        {
            Destroy(this.gameObject);
        }

        // Any store value other than ANDROID uses the iOS game id.
        gameId = (appStore == AppStore.ANDROID) ? gameId_Android : gameId_IOS;

        // Kept through scene changes, so a single Initialize call in Start serves every scene.
        DontDestroyOnLoad(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        Monetization.Initialize(gameId, testMode);
    }

    public void ShowAd()
    {


        // Buying ad removal stores NoAds as 1, which only skips interstitials; rewarded ads still
        // show. An interstitial already waiting for its placement is not asked for again.
        if (PlayerPrefs.GetInt("NoAds") == 1 || waitingForAd)
        {
            return;
        }

        StartCoroutine(ShowAdCoroutine());
    }

    IEnumerator ShowAdCoroutine()
    {
        string placementId = "video";
        // waitingForAd stays true for the whole wait, which is what lets ShowAd drop repeat
        // requests.
        waitingForAd = true;
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.25f);
        }
        waitingForAd = false;

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        // The cast gives null if the placement content is not a ShowAdPlacementContent, and then
        // nothing is shown.
        if (ad != null)
        {
            ad.Show();
        }
    }

    public void ShowRewardAd()
    {
        StartCoroutine(ShowRewardAdCoroutine());
    }

    IEnumerator ShowRewardAdCoroutine()
    {
        string placementId = "rewardedVideo";
        while(!Monetization.IsReady(placementId))
        {
            yield return null;
        }
        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(AdCallbackHandler);
        }
    }

    void AdCallbackHandler(ShowResult result)
    {
        // Skipped results match no case and give no reward.
        switch (result)
        {
            case ShowResult.Failed:
                Debug.Log("Reward failed");
                break;
            case ShowResult.Finished:
                Debug.Log("Reward finished");
                GiveReward();
                break;
        }
    }

    public void GiveReward()
    {
        int credits = PlayerPrefs.GetInt("Credits");
        credits++;
        PlayerPrefs.SetInt("Credits", credits);

        // Main Menu and the colour customisation scene get only the credit. In the game scene a
        // spin is granted and the Wheel scene is loaded. In the Wheel scene the spin is granted
        // and the wheel panel, spin button and wait state are refreshed in place.
        if (SceneManager.GetActiveScene().name == "Main Menu")
        {

        }
        else if (SceneManager.GetActiveScene().name == "Customise Hamster Ball Colour")
        {

        }
        else if (SceneManager.GetActiveScene().name == "Game Scene")
        {
            PlayerPrefs.SetInt("CanSpin", 1);
            GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
        }
        else if (SceneManager.GetActiveScene().name == "Wheel")
        {
            PlayerPrefs.SetInt("CanSpin", 1);
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().ShowPanelWheel();
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().UpdateSpinButton();
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().HideWait();
        }
    }
}
