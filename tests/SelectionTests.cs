/*
 * Tests the level selection list, the Select button, back navigation and map choice in MainMenu.
 * Each test changes the save or clicks named buttons, then reads the lock images, whether Select
 * is interactable, the panels shown, the stored current level or map and the active scene after
 * timed waits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SelectionTests : Play
{
    static bool Locked(int level)
    {
        // A level counts as locked while the LockImage child inside its button is active.
        return Named("level" + level).transform.Find("LockImage").gameObject.activeSelf;
    }

    static bool SelectEnabled()
    {
        return Named("selectButton").GetComponent<Button>().interactable;
    }

    [Fact]
    public void TheListUnlocksAndSavesLevelZeroAndLocksTheLockedLevels()
    {
        Save.levelUnlocked = 4;
        SaveManager.Instance.Save();
        Launch();

        // The values read as one bit per level: 4 unlocks level 2 alone, the list adds level 0,
        // and the saved value becomes 5.
        Assert.Equal(new[] { false, true, false, true, true }, new[] { Locked(0), Locked(1), Locked(2), Locked(3), Locked(4) });
        Assert.Equal(5, Helper.Deserialize<SaveState>(PlayerPrefs.GetString("save")).levelUnlocked);
        Assert.False(SelectEnabled());
    }

    [Fact]
    public void ChoosingAnUnlockedLevelShowsItAloneAndEnablesSelectALockedOneDisablesIt()
    {
        SaveManager.Instance.UnlockLevel(2);
        Click("level2");
        Assert.Equal(2, Save.currentLevel);
        Assert.True(Shown("description[2]") && Shown("selectedMissionImage[2]") && SelectEnabled());

        // Clicking locked level 3 keeps currentLevel at 2 but disables Select. Choosing level 0
        // then hides level 2's description and image.
        Click("level3");
        Assert.Equal(2, Save.currentLevel);
        Assert.False(SelectEnabled());
        Click("level0");
        Assert.False(Shown("description[2]") || Shown("selectedMissionImage[2]"));
    }

    [Fact]
    public void SelectPlaysFireShowsAnAdAndTheLoadingBarThenLoadsGamePlay()
    {
        Click("level0");
        string printed = Printed(() => Click("selectButton"));
        Assert.Contains("PlayOneShot: fireSound", printed);
        Assert.Contains("ad: Google interstitial", printed);
        Assert.True(Shown("loadingPanel"));
        Wait(0.2f);
        Assert.InRange(Named("loadingSlider").GetComponent<Slider>().value, 0.1f, 0.9f);
        Wait(0.3f);
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackGoesToTheMainMenu()
    {
        MainMenuManager.Instance.OnPlayButton();
        Named("LevelManager").GetComponent<LevelManager>().OnBackButton();
        Assert.True(Shown("mainMenuPanel") && !Shown("selectionPanel"));
    }

    [Fact]
    public void MapZeroLoadsGamePlayAnotherMapIsOnlyStoredBackShowsWeapons()
    {
        MainMenuManager.Instance.EnablePanel(Named("mapSelectionPanel"));
        Named("MapManager").GetComponent<MapManager>().OnBackButton();
        Assert.True(Shown("weaponSelectionPanel") && !Shown("mapSelectionPanel"));

        // Map 1 is only stored: a second later the scene is still MainMenu. Map 0 hides the banner
        // and loads GamePlay within 0.5 s.
        Click("map1");
        Wait(1);
        Assert.Equal(1, Save.currentMap);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        GoogleMobileAdsManager.Instance.ShowBanner();
        Click("map0");
        Assert.False(GoogleMobileAdsManager.Instance.isBannerShown);
        Assert.True(Shown("loadingPanel"));
        Wait(0.2f);
        Assert.InRange(Named("loadingBar").GetComponent<Slider>().value, 0.1f, 0.9f);
        Wait(0.3f);
        Assert.Equal(0, Save.currentMap);
        Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
    }
}
