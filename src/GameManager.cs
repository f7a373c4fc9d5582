/*
 * Runs one gameplay mission. It turns on the mission object for the saved level and checks player
 * health, the win conditions and ad state every frame. It switches the HUD between overlay panels
 * through EnablePanel. Win and loss each set a latch, then use staggered Invoke delays to show the
 * result panel, an interstitial and a pause, and they write gold through SaveManager.
 * Rewarded-video buttons set isRefillVideo or isMulitplyReward before a video plays; Update later
 * sees UnityAdsManager's isVideoWatched, grants that reward once and resumes time.
 * SaveManager.Instance must exist before Awake runs.
 */
using BelroTo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region Robust Singleton

    public static GameManager Instance;
    /// <summary>
    /// Keeps the first GameManager that wakes in Instance; a later copy destroys its own GameObject
    /// rather than replacing it.
    /// </summary>
    void MakeSingleton()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    #endregion
    #region VARIABLES
    [Header("Audio")]
    [Space(5)]
    public AudioSource _audio;

    [Header("Sliders")]
    [Space(5)]
    public Slider healthSlider;
    public Slider mouseSensitivitySlider;
    public Slider loadingSlider;


    [Header("Texts")]
    [Space(5)]
    public Text enemyCounterText;
    public Text totalEnemyCounterText;
    public Text totalRewardText;
    public Text enemyKilledText;
    public Text gameOverMessage;
    public Text grenadeCounterText;

    [Header("Buttons")]
    [Space(5)]
    public Button plusButton;
    public Button multiplyRewardButton;
    public Button hintButton;

    [Header("GameObj & ScriptObj")]
    [Space(5)]
    public GameObject gamePlayPanel;
    public GameObject gamePause;
    public GameObject pausePanel;
    public GameObject settingsPanel;
    public GameObject gameOverPanel;
    public GameObject gameWinPanel;
    public GameObject loadingPanel;
    public GameObject achievementUnlockedImageObject;
    public GameObject tutorialPanel;
    public GameObject objectivePanel;
    public GameObject shotStatusFloatingTextObject;
    public GameObject shotStatusVibratingTextObject;
    public GameObject hints;
    public GameObject showHintText;
    public MapMarker mapMarker;
    public GameObject adDialogBox;
    public GameObject[] tutorialImages;
    public GameObject[] missions;

    [Header("Player")]
    [Space(5)]
    public FPSPlayer fpsPlayer;
    public PlayerWeapons playerWeap;

    [Header("Integers")]
    [Space(5)]
    public int currentReward;
    public int multipliedReward;
    public int countEnemy;
    /// <summary>
    /// Shown in the results text by CalculateEnemyKilled.
    /// </summary>
    public int enemyKilled;


    [Header("Booleans")]
    [Space(5)]
    public bool isRefillVideo;
    /// <summary>
    /// When true, Update calls MultiplyReward once the watched flag arrives.
    /// </summary>
    public bool isMulitplyReward;
    /// <summary>
    /// When set true, the next CheckGameWin pays out and then clears it. This path skips the tag
    /// and pick-up checks, the isGameWin latch and the level unlock.
    /// </summary>
    public bool isGameEnded;
    public bool isGameFail;
    /// <summary>
    /// Latch so the tag-based win in CheckGameWin pays out once per mission.
    /// </summary>
    bool isGameWin;
    bool isGameOver;
    public bool isSuicided;
    /// <summary>
    /// Set by OnCloseButton. Once true, UpdatePlayerHealth stops opening the refill dialog.
    /// </summary>
    public bool isVideoCancel;
    /// <summary>
    /// Lets the level-4 hint start only once from Update; Start sets it back to true.
    /// </summary>
    bool isRunOneTime = true;
    public bool isHintButtonPressed = true;
    int tutorialIndex;

    #endregion
    /// <summary>
    /// EnablePanel runs here and touches all eight overlay panels, so each must be assigned before
    /// the scene starts. The sensitivity slider takes its value from the already loaded save state.
    /// </summary>
    void Awake()
    {
        MakeSingleton();
        EnablePanel(gamePlayPanel);
        _audio = GetComponent<AudioSource>();
        mouseSensitivitySlider.value = SaveManager.Instance.state.mouseSensitivity;
    }

    void Start()
    {
        // Every mission is hidden, then only the one at the saved level index is shown, so
        // missions needs an entry for each playable level.
        foreach (var mission in missions)
        {
            mission.SetActive(false);
        }
        missions[SaveManager.Instance.state.currentLevel].SetActive(true);
        // gamePlayPanel is not in EnablePanel's hide list, so the tutorial appears over the
        // still-active HUD.
        EnablePanel(tutorialPanel);
        isRunOneTime = true;

        if (SaveManager.Instance.state.currentLevel != 4)
        {
            // GameObject.Find returns null when no active object has this name, and GetComponent
            // would then throw. Levels other than 4 therefore need an active ImportantDocument
            // with a MapMarker, while level 4 keeps the mapMarker set in the Inspector.
            mapMarker = GameObject.Find("ImportantDocument").GetComponent<MapMarker>();
        }
    }

    void Update()
    {
        if (SaveManager.Instance.state.currentLevel == 4 && isRunOneTime)
        {
            StartCoroutine(ShowHint());
            isRunOneTime = false;
        }
        // CheckGameOver runs before UpdatePlayerHealth. At 0 HP the dialog's 1–30 range is not
        // met, so only the loss path fires.
        CheckGameOver();
        UpdatePlayerHealth();
        CheckGameWin();
        grenadeCounterText.text = " " + playerWeap.GetGrenadeAmount();

        // isVideoWatched is reset before the reward is granted, so the multiply block below cannot
        // also pay on the same frame.
        if (UnityAdsManager.Instance.isVideoWatched && isRefillVideo)
        {
            UnityAdsManager.Instance.isVideoWatched = false;
            isRefillVideo = false;
            RefillHealth();
            Time.timeScale = 1;
        }

        if (UnityAdsManager.Instance.isVideoWatched && isMulitplyReward)
        {
            UnityAdsManager.Instance.isVideoWatched = false;
            isMulitplyReward = false;
            MultiplyReward();
            Time.timeScale = 1;
        }

        // Both reward buttons follow UnityAdsManager's readiness every frame.
        if (UnityAdsManager.Instance.isVideoReady)
        {
            plusButton.interactable = true;
        }
        else
        {
            plusButton.interactable = false;
        }
        if (UnityAdsManager.Instance.isVideoReady)
        {
            multiplyRewardButton.interactable = true;
        }
        else
        {
            multiplyRewardButton.interactable = false;
        }
    }

    #region Ad Logic
    void ShowGoogleAd()
    {
        GoogleMobileAdsManager.Instance.ShowInterstitial();
    }

    void ShowHeyZapAd()
    {
        HeyzapAdsManager.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Uses the GoogleMobileAdsManager interstitial when it is loaded, otherwise
    /// HeyzapAdsManager's. The win, loss, pause and restart paths call it through Invoke.
    /// </summary>
    void ShowReadyAd()
    {
        if (GoogleMobileAdsManager.Instance.interstitial.IsLoaded())
        {
            GoogleMobileAdsManager.Instance.ShowInterstitial();
        }
        else
        {
            HeyzapAdsManager.Instance.ShowInterstitial();
        }
    }

    #endregion

    #region Game Object Panel MANAGEMENT
    /// <summary>
    /// Called by name through Invoke, so anything scheduled with a shorter delay runs before time
    /// stops.
    /// </summary>
    void TimeScale()
    {
        Time.timeScale = 0;
    }

    void GameOver()
    {
        EnablePanel(gameOverPanel);
    }

    void GameWin()
    {
        EnablePanel(gameWinPanel);
    }

    #endregion
    #region GAME CONTROLLER

    /// <summary>
    /// isGameOver latches, so the panel, ad and pause are scheduled once.
    /// </summary>
    void CheckGameOver()
    {
        if (fpsPlayer.hitPoints < 1 && !isGameOver)
        {
            isGameOver = true;
            // Invoke delays count in scaled time, so the pause comes last at 1 s. The panel at 0.5
            // s and the ad at 0.8 s fire before Time.timeScale drops to 0.
            Invoke("GameOver", 0.5f);
            Invoke("ShowReadyAd", 0.8f);
            Invoke("TimeScale", 1);
        }
    }

    void CheckGameWin()
    {
        // A win needs no GameObject tagged Flesh (FindGameObjectWithTag returns null, which Unity
        // treats as false), the document picked up in ObjectiveManager, and no earlier win this
        // mission.
        if (!GameObject.FindGameObjectWithTag("Flesh") && ObjectiveManager.Instance.isPickedUp && !isGameWin)
        {
            isGameWin = true;

            if (SaveManager.Instance.state.currentLevel == 0)
            {
                // Clearing level 0 grants weapon 1. UnlockWeapon does not save by itself, hence
                // the Save that follows.
                SaveManager.Instance.UnlockWeapon(1);
                SaveManager.Instance.Save();
            }

            // Sets the next level's bit; for example, finishing level 2 unlocks level 3.
            // UnlockLevel saves.
            var index = SaveManager.Instance.state.currentLevel + 1;
            if (!SaveManager.Instance.isLevelUnlocked(index))
            {
                SaveManager.Instance.UnlockLevel(index);
            }


            // Gold is saved before the results text is drawn. MultiplyReward can later add
            // currentReward a second time.
            SaveManager.Instance.state.gold += currentReward;
            SaveManager.Instance.Save();
            CalculateReward();
            CalculateEnemyKilled();
            Invoke("GameWin", 0.5f);
            Invoke("ShowReadyAd", 0.8f);
            Invoke("TimeScale", 1);
        }

        // Flag cleared at once, so this payout runs a single time per set.
        if (isGameEnded)
        {
            isGameEnded = false;
            SaveManager.Instance.state.gold += currentReward;
            SaveManager.Instance.Save();
            CalculateReward();
            CalculateEnemyKilled();
            Invoke("GameWin", 0.5f);
            Invoke("ShowReadyAd", 0.8f);
            Invoke("TimeScale", 1);
        }


    }

    public void CalculateReward()
    {
        totalRewardText.text = "TOTAL REWARD:" + currentReward;
    }

    public void CalculateEnemyKilled()
    {
        enemyKilledText.text = "ENEMY KILLED:" + enemyKilled;
    }

    public void CalculateEnemyKilledGameOver()
    {
        enemyKilledText.text = "ENEMY KILLED: " + enemyKilled;
    }


    #endregion

    void UpdatePlayerHealth()
    {
        // The refill offer shows for 1–30 HP. isVideoCancel suppresses the offer for the rest of
        // the mission.
        if (fpsPlayer.hitPoints <= 30 && fpsPlayer.hitPoints >= 1 && !isVideoCancel)
        {
            // Runs every frame while HP stays in range, so the dialog and the pause keep coming
            // back until OnCloseButton runs or HP leaves 1–30.
            EnablePanel(adDialogBox);
            Time.timeScale = 0;
        }
        // The slider receives raw hit points, not a fraction.
        healthSlider.value = fpsPlayer.hitPoints;
    }

    public void OnCloseButton()
    {
        Time.timeScale = 1;
        // Stays true for the rest of the mission, so the dialog will not return even at low HP.
        isVideoCancel = true;
        EnablePanel(gamePlayPanel);
    }

    public void RefillHealth()
    {
        // Full HP takes the player out of the dialog's 1–30 range, so UpdatePlayerHealth stops
        // reopening it.
        fpsPlayer.hitPoints = fpsPlayer.maximumHitPoints;
        Time.timeScale = 1;
        EnablePanel(gamePlayPanel);
    }

    public void MultiplyReward()
    {
        // currentReward was already added on win, so adding it again doubles the payout. For
        // example, with 150 earned, the win adds 150, this adds 150 more, and the text then reads
        // 300.
        SaveManager.Instance.state.gold += currentReward;
        SaveManager.Instance.Save();
        currentReward = currentReward * 2;
        CalculateReward();
    }

    /// <summary>
    /// tutorialIndex counts taps across calls. When it equals the image count the tutorial closes.
    /// Any tap after that indexes past the array.
    /// </summary>
    void NextTutorial()
    {
        // With 3 images, taps with index 0, 1 and 2 show images 0–2, and the tap with index 3
        // closes the panel and resumes time.
        if (tutorialIndex == tutorialImages.Length)
        {
            Time.timeScale = 1;
            EnablePanel(gamePlayPanel);
        }
        else
        {
            for (int i = 0; i < tutorialImages.Length; i++)
            {
                tutorialImages[i].SetActive(false);
                tutorialImages[tutorialIndex].SetActive(true);
            }
        }
        tutorialIndex++;
    }

    public void ShowShotStatus()
    {
        StartCoroutine(VibratingText());
    }

    public void BodyShotStatus()
    {
        StartCoroutine(FloatingText());
    }

    /// <summary>
    /// Hides eight overlay panels, then activates the argument, so passing one of them still shows
    /// it. gamePlayPanel and gamePause are not in the list, so passing gamePlayPanel just clears
    /// the overlays.
    /// </summary>
    public void EnablePanel(GameObject activeMenu) // Pass the menu you want to show
    {
        pausePanel.SetActive(false);
        adDialogBox.SetActive(false);
        settingsPanel.SetActive(false);
        objectivePanel.SetActive(false);
        gameOverPanel.SetActive(false);
        gameWinPanel.SetActive(false);
        loadingPanel.SetActive(false);
        tutorialPanel.SetActive(false);

        activeMenu.SetActive(true);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the achievement image stays up for as long as the game
    /// is paused.
    /// </summary>
    public IEnumerator StartWaitTime(float time)
    {
        achievementUnlockedImageObject.SetActive(true);
        yield return new WaitForSeconds(time);
        achievementUnlockedImageObject.SetActive(false);
    }

    /// <summary>
    /// Doubles the map marker and shows the hints for 5 s, then restores scale 1.
    /// OnHintsEnableButton resumes time first because this wait uses scaled time.
    /// </summary>
    IEnumerator DisplayHint()
    {
        hints.SetActive(true);
        mapMarker.markerImage.rectTransform.localScale = Vector3.one * 2;
        yield return new WaitForSeconds(5f);
        hints.SetActive(false);
        mapMarker.markerImage.rectTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sets isHintButtonPressed and doubles the marker's scale; DeScale restores both.
    /// </summary>
    public IEnumerator BlinkObj()
    {
        print("hi");
        isHintButtonPressed = true;
        mapMarker.markerImage.rectTransform.localScale = Vector3.one * 2;
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Counting from its start, the scale returns to 1 after 1.2 s and the flag clears after 2.4 s.
    /// </summary>
    public IEnumerator DeScale()
    {
        yield return new WaitForSeconds(1.2f);
        mapMarker.markerImage.rectTransform.localScale = Vector3.one;
        yield return new WaitForSeconds(1.2f);
        isHintButtonPressed = false;
    }

    /// <summary>
    /// Overlapping calls share one object, so an earlier coroutine can hide the text while a later
    /// one is still waiting.
    /// </summary>
    public IEnumerator VibratingText()
    {
        shotStatusVibratingTextObject.SetActive(true);
        yield return new WaitForSeconds(0.3f);


        shotStatusVibratingTextObject.SetActive(false);
    }

    public IEnumerator FloatingText()
    {
        shotStatusFloatingTextObject.SetActive(true);
        yield return new WaitForSeconds(0.8f);


        shotStatusFloatingTextObject.SetActive(false);
    }

    /// <summary>
    /// Level 4's one-time hint, on screen for 5 s of scaled time.
    /// </summary>
    IEnumerator ShowHint()
    {
        showHintText.SetActive(true);
        yield return new WaitForSeconds(5);
        showHintText.SetActive(false);
    }

    IEnumerator LoadAsynchronously(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        loadingPanel.SetActive(true);
        while (!operation.isDone)
        {
            // AsyncOperation.progress stops at 0.9 until the scene activates, so dividing by 0.9
            // maps that to a full bar. For example, 0.45 shows as 0.5.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            loadingSlider.value = progress;
            yield return null;
        }
    }

    /// <summary>
    /// Same loop as the named overload, but it reloads the active scene; the restart button uses
    /// it.
    /// </summary>
    IEnumerator LoadAsynchronously()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);

        loadingPanel.SetActive(true);

        while (!operation.isDone)
        {
            float progress = Mathf.Clamp01(operation.progress / 0.9f);

            loadingSlider.value = progress;
            yield return null;
        }
    }

    #region Button Clicks

    public void OnPauseButton()
    {
        // The ad at 0.3 s is scheduled before the pause at 0.5 s so it fires before scaled time
        // stops. gamePause stays on until OnResumeButton hides it.
        Invoke("ShowReadyAd", 0.3f);
        SoundManager.Instance.PlayButtonSound();
        gamePause.SetActive(true);
        EnablePanel(pausePanel);
        Invoke("TimeScale", 0.5f);
    }

    public void OnPausePanel()
    {
        SoundManager.Instance.PlayButtonSound();
        EnablePanel(pausePanel);
    }

    public void OnSettingsPanel()
    {
        SoundManager.Instance.PlayButtonSound();
        EnablePanel(settingsPanel);
    }

    public void OnObjectiveButton()
    {
        SoundManager.Instance.PlayButtonSound();
        EnablePanel(objectivePanel);
        // Time stops 0.3 s after the panel opens and stays stopped until a handler here sets
        // timeScale back to 1.
        Invoke("TimeScale", 0.3f);
    }

    public void OnHintsEnableButton()
    {
        Time.timeScale = 1;
        StartCoroutine(DisplayHint());
        EnablePanel(gamePlayPanel);
    }

    /// <summary>
    /// Uses GoogleMobileAdsManager's rewarded video when it is ready, otherwise Unity Ads.
    /// isRefillVideo tells Update to refill health once UnityAdsManager reports the video watched.
    /// </summary>
    public void WatchHealthVideo()
    {
        Time.timeScale = 1;
        SoundManager.Instance.PlayButtonSound();
        if (GoogleMobileAdsManager.Instance.isVideoReady)
        {
            GoogleMobileAdsManager.Instance.ShowRewardBasedVideo();
        }
        else
        {
            UnityAdsManager.Instance.ShowUnityRewardedVideoAd();
        }
        isRefillVideo = true;
        EnablePanel(gamePlayPanel);
    }

    /// <summary>
    /// Same video flow, but it clears isRefillVideo so a watched video does not refill health. This
    /// method grants no grenades.
    /// </summary>
    public void WatchGrenadeVideo()
    {
        Time.timeScale = 1;
        SoundManager.Instance.PlayButtonSound();
        if (GoogleMobileAdsManager.Instance.isVideoReady)
        {
            GoogleMobileAdsManager.Instance.ShowRewardBasedVideo();
        }
        else
        {
            UnityAdsManager.Instance.ShowUnityRewardedVideoAd();
        }
        isRefillVideo = false;
        EnablePanel(gamePlayPanel);
    }

    public void OnResumeButton()
    {
        Time.timeScale = 1;
        SoundManager.Instance.PlayButtonSound();
        gamePause.SetActive(false);
        EnablePanel(gamePlayPanel);
    }

    public void OnRestartButton()
    {
        if (GoogleMobileAdsManager.Instance.isBannerShown)
        {
            GoogleMobileAdsManager.Instance.HideBanner();
        }
        // Time.timeScale persists across scene loads, so it is reset before leaving a paused game;
        // OnHomeButton does the same.
        Time.timeScale = 1;
        SoundManager.Instance.PlayButtonSound();
        Invoke("ShowReadyAd", 0);
        StartCoroutine(LoadAsynchronously());
    }

    public void OnHomeButton()
    {
        Time.timeScale = 1;
        SoundManager.Instance.PlayButtonSound();
        StartCoroutine(LoadAsynchronously("MainMenu"));
    }

    public void OnRefillHealthButton()
    {
        SoundManager.Instance.PlayButtonSound();
        if (GoogleMobileAdsManager.Instance.isVideoReady)
        {
            GoogleMobileAdsManager.Instance.ShowRewardBasedVideo();
        }
        else
        {
            UnityAdsManager.Instance.ShowUnityRewardedVideoAd();
        }
        isRefillVideo = true;
        // Unlike WatchHealthVideo, time stays paused during the video; Update sets it back to 1
        // when the watched flag arrives.
        Time.timeScale = 0;
    }

    public void OnMultiplayRewardButton()
    {
        SoundManager.Instance.PlayButtonSound();
        if (GoogleMobileAdsManager.Instance.isVideoReady)
        {
            GoogleMobileAdsManager.Instance.ShowRewardBasedVideo();
        }
        else
        {
            UnityAdsManager.Instance.ShowUnityRewardedVideoAd();
        }
        // Update calls MultiplyReward when UnityAdsManager reports the video watched.
        isMulitplyReward = true;
        Time.timeScale = 0;
    }

    public void OnSetQuality(float qualityIndex)
    {
        SaveManager.Instance.state.quality = qualityIndex;
        SaveManager.Instance.Save();
        // The float slider value is truncated, so 2.7 selects quality level 2, while the raw float
        // is what gets saved.
        QualitySettings.SetQualityLevel((int)qualityIndex);

    }

    public void OnMusicButton(float volume)
    {
        SaveManager.Instance.state.musicLevel = volume;
        SaveManager.Instance.Save();
        // The music volume is saved before it is applied to this object's AudioSource.
        _audio.volume = volume;
    }

    public void OnSoundButton(float volume)
    {
        SaveManager.Instance.state.soundLevel = volume;
        SaveManager.Instance.Save();
        // SaveManager.Update also copies soundLevel onto SoundManager every frame.
        SoundManager.Instance._sound.volume = volume;
    }

    public void OnMouseSensitivitySlider(float val)
    {
        // Only saved here; nothing in this class applies the new value to the player.
        SaveManager.Instance.state.mouseSensitivity = val;
        SaveManager.Instance.Save();
    }

    public void OnCancelGrenadeVideo()
    {
        SoundManager.Instance.PlayButtonSound();
        Time.timeScale = 1;
        EnablePanel(gamePlayPanel);
    }

    public void OnSkipButton()
    {
        // Closes the tutorial without touching timeScale, then shows the banner.
        EnablePanel(gamePlayPanel);
        GoogleMobileAdsManager.Instance.ShowBanner();

    }




    #endregion
}
