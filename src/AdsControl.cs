/*
 * Keeps one AdMob interstitial preloaded on an object that survives scene loads, and shows it on
 * request. When no AdMob ad is ready, it shows a Chartboost interstitial instead. Each closed ad
 * is destroyed and replaced by a fresh request.
 */
using UnityEngine;
using ChartboostSDK;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdsControl : MonoBehaviour {

    public bool PaidVersion;

	private InterstitialAd interstitial;

    private static AdsControl _instance;
    public static AdsControl Instance { get { return _instance; } }

    protected AdsControl() { }

    void Awake()
    {
        // A second copy destroys itself, so the first instance keeps the ad and stays in Instance.
        if (FindObjectsOfType(typeof(AdsControl)).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

		MakeNewAdmobAd ();
    }

	public void HandleAdClosed (object sender, System.EventArgs args)
	{
		if (interstitial != null)
		{
			interstitial.Destroy();
		}

		MakeNewAdmobAd ();
	}

	void MakeNewAdmobAd (){

		interstitial = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");

		interstitial.OnAdClosed += HandleAdClosed;

		AdRequest request = new AdRequest.Builder().Build();

		interstitial.LoadAd(request);
	}

	public void showAds()
	{
		if (interstitial != null && interstitial.IsLoaded()) {

			interstitial.Show ();
		}else
        {
			Chartboost.showInterstitial(CBLocation.Default);
		}
	}
}
