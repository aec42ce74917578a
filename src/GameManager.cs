/*
 * Drives the in-game UI for pausing, the rate prompt and scene changes. Pause and Resume are a
 * pair guarded by pausePress. Pause freezes Time.timeScale, mutes the SoundManager on this object,
 * shows the interstitial preloaded in Awake and leaves only the pause screen visible, and Resume
 * undoes those steps. Navigation and store actions go to new SceneController and CommonScript
 * instances.
 */
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public enum ScreenName { none, PauseScreen, RateUsScreen, LevelCompleteScreen, LastLevelCompleteScreen }

    /// <summary>
    /// Static, so the chosen mode keeps its value across scene reloads.
    /// </summary>
    public static int CurrentSteeringMode = 0;
   
    /// <summary>
    /// True while paused; repeated Pause or Resume calls do nothing, so the ad is not shown twice.
    /// </summary>
    private bool pausePress = false;

	public bool isRateUsActive;

	public Screen[] Screens;

    private void Awake()
    {
        // Preloads the interstitial so that Pause can show it.
        MoPubAds.loadAd(MoPubAds._interstitialOnSelectionId);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void GotoMainMenu()
    {
        Time.timeScale = 1f;
        SceneController sceneController = new SceneController();
        sceneController.GotoMainMenu();
    }

    public void Restart()
    {
        // timeScale is global and persists across scene loads, so it is reset before reloading, or
        // a restart from pause would open frozen.
        Time.timeScale = 1f;
        Debug.Log("Application.loadedLevelName:" + Application.loadedLevel);
        Application.LoadLevel(Application.loadedLevel);
    }

    public void Resume()
    {
        if (pausePress)
        {
            pausePress = false;
            Time.timeScale = 1f;
            LockScreens(ScreenName.none);
            this.GetComponent<SoundManager>().MuteSounds(false);
        }
    }

    /// <summary>
    /// Shows the matching screens and hides every other entry; passing none hides them all, which
    /// Resume relies on.
    /// </summary>
    public void LockScreens(ScreenName _screenName)
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            if (Screens[i]._ScreenName == _screenName)
            {
                Screens[i].ScreenObject.SetActive(true);
            }
            else
            {
                Screens[i].ScreenObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike LockScreens, this only turns matches on and leaves the others as they are.
    /// </summary>
    public void SetActiveScreen(ScreenName _screenName)
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            if (Screens[i]._ScreenName == _screenName)
            {
                Screens[i].ScreenObject.SetActive(true);
            }
        }
    }

    public void DeactiveScreen(ScreenName _screenName)
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            if (Screens[i]._ScreenName == _screenName)
            {
                Screens[i].ScreenObject.SetActive(false);
            }
        }
    }

    public void SetSteeringMode(int _steeringMode)
    {
        // Closes the pause menu if it is open; otherwise Resume does nothing.
        Resume();
        CurrentSteeringMode = _steeringMode;
         
    }


    public  void GotoNextLevel()
    {
        LevelManager.LevelNumber++;
        SceneController sceneController = new SceneController();
        sceneController.PreviousScene();
    }
     
    public  void Game1()
    {
        CommonScript commonScript = new CommonScript();
        commonScript.Game1();
    }

    public  void Game2()
    {
        CommonScript commonScript = new CommonScript();
        commonScript.Game2();
    }

    public  void Game3()
    {
        CommonScript commonScript = new CommonScript();
        commonScript.Game3();
    }

	public void RateUs()
	{
		CommonScript commonScript = new CommonScript();
		commonScript.RateUs ();
	}

	public void RateUsLikeIt()
	{
		RateUsDismiss ();
		RateUs ();
	}



	public void RateUsDismiss()
	{
		DeactiveScreen (ScreenName.RateUsScreen);
		isRateUsActive = false;
	}

    public void Pause()
    {
        if (!pausePress)
        {
            MoPubAds.showAd(MoPubAds._interstitialOnSelectionId);
            
            this.GetComponent<SoundManager>().MuteSounds(true);
            pausePress = true;
            Time.timeScale = 0f;
            LockScreens(ScreenName.PauseScreen);
        }
    }

	public void RateUsScreen()
	{
		Time.timeScale = 0f;
		SetActiveScreen (ScreenName.RateUsScreen);
	}
}
