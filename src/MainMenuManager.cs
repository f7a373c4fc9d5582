/*
 * Runs the main menu. It shows one panel at a time, applies the saved music, sound and quality
 * settings on start, and writes each settings change straight back through SaveManager. Instance
 * is assigned on every Awake, so the newest menu takes it, and LevelManager's back button returns
 * here through it. While the menu runs, any banner that is showing is hidden each frame.
 */
using BelroTo;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    AudioSource _audio;
    public static MainMenuManager Instance;
    #region VARIABLES

    public Slider qualitySlider;
    public Slider soundSlider;
    public Slider musicSlider;

    public GameObject mainMenuPanel;
    public GameObject weaponSelectionPanel;
    public GameObject mapSelectionPanel;
    public GameObject exitPanel;
    public GameObject creditsPanel;
    public GameObject optionPanel;
    public GameObject selectionPanel;
    #endregion
    #region GAME MANAGER
    void Awake()
    {
        Instance = this;
        EnablePanel(mainMenuPanel);
        _audio = GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        _audio.volume = SaveManager.Instance.state.musicLevel;
        SoundManager.Instance._sound.volume = SaveManager.Instance.state.soundLevel;

        if (SaveManager.Instance.state.oneTime)
        {
            // First run drops quality to level 0. oneTime is cleared in memory and reaches storage
            // on the next Save.
            QualitySettings.SetQualityLevel(0);
            SaveManager.Instance.state.oneTime = false;
        }
        // Assigning Slider.value raises onValueChanged when the value changes, so any handlers
        // wired to these sliders run with the saved values.
        SetSliderValues();
    }

    void Update()
    {
        if (GoogleMobileAdsManager.Instance.isBannerShown)
        {
            GoogleMobileAdsManager.Instance.HideBanner();
        }
    }
    #endregion

    /// <summary>
    /// Hides all seven menu panels, then shows the argument.
    /// </summary>
    public void EnablePanel(GameObject activeMenu) // Pass the menu you want to show
    {

        mainMenuPanel.SetActive(false);
        weaponSelectionPanel.SetActive(false);
        creditsPanel.SetActive(false);
        mapSelectionPanel.SetActive(false);
        exitPanel.SetActive(false);
        selectionPanel.SetActive(false);
        optionPanel.SetActive(false);

        activeMenu.SetActive(true);
    }

    void SetSliderValues()
    {
        if (qualitySlider.value != SaveManager.Instance.state.quality)
        {
            qualitySlider.value = SaveManager.Instance.state.quality;
        }
        if (musicSlider.value != SaveManager.Instance.state.musicLevel)
        {
            musicSlider.value = SaveManager.Instance.state.musicLevel;
        }
        if (soundSlider.value != SaveManager.Instance.state.soundLevel)
        {
            soundSlider.value = SaveManager.Instance.state.soundLevel;
        }
    }

    #region Button Clicks

    public void OnSetQuality(float qualityIndex)
    {
        SaveManager.Instance.state.quality = qualityIndex;
        SaveManager.Instance.Save();
        // The float value is truncated, so 1.9 selects quality level 1.
        QualitySettings.SetQualityLevel((int)qualityIndex);

    }

    public void OnMusicButton(float volume)
    {
        SaveManager.Instance.state.musicLevel = volume;
        SaveManager.Instance.Save();
        _audio.volume = volume;
    }

    public void OnSoundButton(float volume)
    {
        SaveManager.Instance.state.soundLevel = volume;
        SaveManager.Instance.Save();
        SoundManager.Instance._sound.volume = volume;
    }

    public void OnMouseSensitivitySlider(float val)
    {
        SaveManager.Instance.state.mouseSensitivity = val;
        SaveManager.Instance.Save();
    }

    public void OnPlayButton()
    {
        EnablePanel(selectionPanel);
        SoundManager.Instance.PlayButtonSound();
    }

    public void OnRateButton()
    {
        // Opens the store page built from this app's Application.identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void OnShareButton()
    {
        SocialNetworks.ShareURL(" Hitman 2018: Agent 47 ", "https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void OnMoreButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    /// <summary>
    /// Uses the off button's visibility as the mute state. When it is hidden, music is on, so the
    /// tap mutes and shows the button. The click sound plays only when unmuting.
    /// </summary>
    public void OnMusicButton(GameObject musicOffButton)
    {
        if (!musicOffButton.activeSelf)
        {
            _audio.mute = true;
            musicOffButton.SetActive(true);
        }
        else
        {
            _audio.mute = false;
            musicOffButton.SetActive(false);
            SoundManager.Instance.PlayButtonSound();
        }
    }



    /// <summary>
    /// Unlike the other buttons, this lays exitPanel over the current panel without hiding it.
    /// </summary>
    public void OnExitButton()
    {
        exitPanel.SetActive(true);
        SoundManager.Instance.PlayButtonSound();
    }

    public void OnCreditsButton()
    {
        EnablePanel(creditsPanel);
        SoundManager.Instance.PlayButtonSound();
    }

    public void unlockmission()
    {
        // Sets unlock bits 0 to 15.
        SaveManager.Instance.UnlockAllLevels();
    }

    public void OnNoButton()
    {
        EnablePanel(mainMenuPanel);
        SoundManager.Instance.PlayButtonSound();
    }

    public void OnYesButton()
    {
        Application.Quit();
    }

    public void OnOptionButton()
    {
        EnablePanel(optionPanel);
    }

    #endregion
}
