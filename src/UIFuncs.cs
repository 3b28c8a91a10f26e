using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UIFuncs : MonoBehaviour {

	public GameObject mainmenu;
	public GameObject gamemanager;
	public static bool playing;

	public static bool restarting = false;
	//sound is on if 0 and off if 1
	int music;
	public GameObject SoundOn;
	public GameObject SoundOff;

	//urls for more games and rate us
	public string moreGames = "";
	public string rateUs = "";

	// Use this for initialization
	void Start () {

		//if it's 0 we enable the sound effects and music,if it's not we mute
		music = PlayerPrefs.GetInt("music",0);
		if(music == 0)
		{
			AudioListener.volume = 1;
			SoundOn.gameObject.SetActive(true);
			SoundOff.gameObject.SetActive(false);
		}
		else
		{
			AudioListener.volume = 0;
			SoundOn.gameObject.SetActive(false);
			SoundOff.gameObject.SetActive(true);
		}
		//videoAds init here
		if (Advertisement.isSupported) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
		//if we are restarting we bypass the menu
		if(restarting)
		{
			restarting = false;
			playing = false;
			mainmenu.gameObject.SetActive(false);
			gamemanager.gameObject.SetActive(true);
		}
		//if playing is true, we return to the menu
		if(playing)
		{
			
			restarting = false;
			playing = false;
			mainmenu.gameObject.SetActive(true);
			gamemanager.gameObject.SetActive(false);
		}
	}
		
	//we restart the game from within this method
	public void Restart()
	{
		// LoadLevel completes at the end of the frame, so setting the flag afterwards still takes
		// effect before the new Start.
		Application.LoadLevel(Application.loadedLevel);
		restarting =true;
	}

	//we start the game from the main menu
	public void play()
	{
		gamemanager.gameObject.SetActive(true);
		mainmenu.gameObject.SetActive(false);
		//we say that the game is not over as the game starts
		GameManager.gameOver = false;
	}

	//we load the first level
	public void NextMission()
	{
		Application.LoadLevel(0);
	}

	//we rate the app
	public void RateUs()
	{
		if (GoogleAnalytics.instance) {
			GoogleAnalytics.instance.LogScreen ("Rate Us Clicked!");
		}
		Application.OpenURL(rateUs);
	}

	//we open the more games link
	public void MoreGames()
	{
		if (GoogleAnalytics.instance) {
			GoogleAnalytics.instance.LogScreen ("More Games Clicked!");
		}
		Application.OpenURL(moreGames);
	}

	//we show the interstitial ad
	public static void ShowInterstitial()
	{
		AdmobAd.Instance().LoadInterstitialAd(true);
		AdmobAd.Instance().ShowInterstitialAd();
	}

	//from unity ads, with the interstitial ad as fallback
	public static void ShowVideoAds()
	{
		// Falls back to an AdMob interstitial when no Unity video ad is ready.
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} else { 
			ShowInterstitial ();
		}
	}


	//we return to the menu
	public void Menu()
	{
		Application.LoadLevel(0);
		playing = true;
	}

	//we quit the game
	public void Quit()
	{
		Application.Quit();
	}


	public void AudioToggle()
	{
		// Reads the stored value rather than the field, then flips it and stores it again so the
		// choice persists.
		music = PlayerPrefs.GetInt("music",0);
		if(music == 0)
		{
			AudioListener.volume = 0;
			PlayerPrefs.SetInt("music",1);
			SoundOn.gameObject.SetActive(false);
			SoundOff.gameObject.SetActive(true);
		}
		else
		{
			AudioListener.volume = 1;
			PlayerPrefs.SetInt("music",0);
			SoundOn.gameObject.SetActive(true);
			SoundOff.gameObject.SetActive(false);
		}
	}

}
