/*
 * Shows and hides a Unity Ads banner. Unless NoAds is 1, Start initialises the Advertisement SDK
 * with the game id for the chosen store. ShowBanner then polls every half second until the
 * "banner" placement is ready and shows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityBannerAd : MonoBehaviour
{
    [SerializeField] private string gameId_IOS = "000";
    [SerializeField] private string gameId_Android = "000";
    [SerializeField] private bool testMode = true;
    [SerializeField] AppStore appStore;

    private string gameId;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }

        if (appStore == AppStore.ANDROID)
        {
            gameId = gameId_Android;
        }
        else if (appStore == AppStore.IOS)
        {
            gameId = gameId_IOS;
        }
        else
        {
            // Stores other than ANDROID and IOS use this fixed id.
            gameId = "1111111";
        }

        Advertisement.Initialize(gameId, testMode);
    }

    public void ShowBanner()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }

        StartCoroutine(ShowBannerWhenReady());
    }

    IEnumerator ShowBannerWhenReady()
    {
        while (!Advertisement.IsReady("banner"))
        {
            yield return new WaitForSeconds(0.5f);
        }
        print("Banner ready");
        Advertisement.Banner.Show("banner");
    }

    public void HideBanner()
    {
        // Passing false hides the banner without destroying it.
        Advertisement.Banner.Hide(false);
    }
}
