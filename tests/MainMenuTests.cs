/*
 * Drives the main menu by calling MainMenuManager's handlers directly, as its buttons and sliders
 * would. The tests check which panels are shown, the save state, quality and volumes, and printed
 * lines such as sounds, opened addresses and shares. Settings changed in a test are read back
 * after Launch, to check that they are both stored and applied.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : Play
{
    static MainMenuManager Menu
    {
        get { return MainMenuManager.Instance; }
    }

    static string[] ShownPanels()
    {
        // Assert.Equal compares arrays in order, so expected arrays list shown panels in this
        // order: exitPanel comes before selectionPanel.
        string[] panels = { "mainMenuPanel", "weaponSelectionPanel", "mapSelectionPanel", "exitPanel", "creditsPanel", "optionPanel", "selectionPanel" };
        return panels.Where(Shown).ToArray();
    }

    [Fact]
    public void FirstLaunchShowsTheMainMenuAloneSetsQualityZeroAndHidesTheBanner()
    {
        Assert.Equal(new[] { "mainMenuPanel" }, ShownPanels());
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // SaveState starts oneTime as true, so the first launch is expected to clear it.
        Assert.False(Save.oneTime);

        // The banner is shown by hand, and one 0.1 s frame later the menu is expected to have
        // hidden it.
        GoogleMobileAdsManager.Instance.ShowBanner();
        Wait(0.1f);
        Assert.False(GoogleMobileAdsManager.Instance.isBannerShown);
    }

    [Fact]
    public void LaunchAppliesTheSavedVolumesAndShowsTheSavedSettingsOnTheSliders()
    {
        QualitySettings.SetQualityLevel(2);
        Save.quality = 2;
        Save.musicLevel = 0.5f;
        Save.soundLevel = 0.25f;
        SaveManager.Instance.Save();
        Launch();

        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(0.5f, Menu.GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, SoundManager.Instance._sound.volume);
        Assert.Equal(new[] { 2f, 0.5f, 0.25f }, new[] { Menu.qualitySlider.value, Menu.musicSlider.value, Menu.soundSlider.value });
    }

    [Fact]
    public void PlayShowsTheLevelPanelWithTheButtonSound()
    {
        Assert.Contains("PlayOneShot: buttonSound", Printed(Menu.OnPlayButton));
        Assert.Equal(new[] { "selectionPanel" }, ShownPanels());
    }

    [Fact]
    public void OptionsStoreAndApplyEachSetting()
    {
        Menu.OnOptionButton();
        Menu.OnSetQuality(3);
        Menu.OnMusicButton(0.4f);
        Menu.OnSoundButton(0.2f);
        Menu.OnMouseSensitivitySlider(0.7f);
        // One frame passes before Launch, so the changes are stored before they are read back.
        Wait(0.1f);
        Launch();

        Assert.Equal(new[] { 3f, 0.4f, 0.2f, 0.7f }, new[] { Save.quality, Save.musicLevel, Save.soundLevel, Save.mouseSensitivity });
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(0.2f, SoundManager.Instance._sound.volume);
    }

    [Fact]
    public void MusicToggleMutesAndShowsMusicOffThenUndoes()
    {
        AudioSource music = Menu.GetComponent<AudioSource>();
        // This overload takes the button object and toggles mute, while the float overload sets
        // the music volume.
        Menu.OnMusicButton(Named("musicOffButton"));
        Assert.True(music.mute && Shown("musicOffButton"));
        Menu.OnMusicButton(Named("musicOffButton"));
        Assert.False(music.mute || Shown("musicOffButton"));
    }

    [Fact]
    public void RateMoreAndShareHandOnTheStoreAddresses()
    {
        string store = "https://play.google.com/store/apps/details?id=" + Application.identifier;
        Assert.Contains("OpenURL: " + store, Printed(Menu.OnRateButton));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=", Printed(Menu.OnMoreButton));
        // Assert.Matches takes a regular expression, so the ? of the query is escaped. The dots
        // stay wildcards, which still match the dots themselves.
        Assert.Matches("share: .+ " + store.Replace("?", "\\?"), Printed(Menu.OnShareButton));
    }

    [Fact]
    public void ExitShowsTheDialogOverThePanelNoGoesBackYesQuits()
    {
        Menu.OnPlayButton();
        Menu.OnExitButton();
        Assert.Equal(new[] { "exitPanel", "selectionPanel" }, ShownPanels());
        Menu.OnNoButton();
        Assert.Equal(new[] { "mainMenuPanel" }, ShownPanels());
        Menu.OnYesButton();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CreditsAreHiddenOnTheWayBack()
    {
        Menu.OnCreditsButton();
        Assert.Equal(new[] { "creditsPanel" }, ShownPanels());
        Menu.OnNoButton();
        Assert.Equal(new[] { "mainMenuPanel" }, ShownPanels());
    }

    [Fact]
    public void TheUKeyAndTheUnlockButtonUnlockLevelsZeroToFifteen()
    {
        Engine.KeyDown(KeyCode.U);
        Wait(0.1f);
        // 0xFFFF sets bits 0 to 15 of the level mask, one bit for each level.
        Assert.Equal(0xFFFF, Save.levelUnlocked);

        // Back to level 0 alone, so the unlock button is tested apart from the key.
        Save.levelUnlocked = 1;
        Menu.unlockmission();
        Launch();
        Assert.Equal(0xFFFF, Save.levelUnlocked);
    }
}
