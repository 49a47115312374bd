// Stand-in for the game's bridge to the AdMob ad service: no network and no ad service. An
// interstitial is "loaded" when requested, and showing it prints one line.
using System;
using UnityEngine;

public class AdmobInterface : MonoBehaviour {

    public static AdmobInterface instance;

    private bool interstitialLoaded;

    private void Awake()
    {
        instance = this;
        RequestInterstitial();
    }

    public void RequestInterstitial()
    {
        interstitialLoaded = true;
    }

    public void ShowFullscreenAd()
    {
        // Only a loaded advert is shown, once.
        if (interstitialLoaded)
        {
            Console.WriteLine("[advert] full-screen advert");
            interstitialLoaded = false;
        }
    }
}
