/*
 * Drives whole GamePlay missions through the simulated engine and checks the results, from the
 * tutorial and HUD to health dialogs, win and lose panels, pause, settings, scene reloads and ads.
 * Each test starts with Mission, which unlocks a level, selects it from the menu and waits until
 * GamePlay has loaded. The test then changes the player, the game manager or the objective state,
 * advances time with Wait in 0.1 s frames, and checks panels with Shown, along with Time.timeScale
 * and the save read back from PlayerPrefs. Ad displays are counted from console text captured by
 * Printed.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests : Play
{
    /// <summary>
    /// Reads through GameManager.Instance on every access, so after a scene reload it returns the
    /// current mission's player.
    /// </summary>
    static FPSPlayer Player
    {
        get { return GameManager.Instance.fpsPlayer; }
    }

    /// <summary>
    /// Chooses the level and taps Select, as a player does, then waits for GamePlay to start.
    /// </summary>
    static GameManager Mission(int level)
    {
        // The level is unlocked first because SelectionTests show that clicking a locked level
        // leaves the selection unchanged and Select disabled.
        SaveManager.Instance.UnlockLevel(level);
        Click("level" + level);
        Click("selectButton");
        // Five 0.1 s frames cover the loading bar; SelectionTests show GamePlay active 0.2 + 0.3 s
        // after Select.
        Wait(0.5f);
        return GameManager.Instance;
    }

    static void KillAllAndPickUp()
    {
        // The win tests need both every Flesh-tagged object gone and the pickup flag set;
        // destroying enemy0 alone is not enough.
        foreach (GameObject enemy in Engine.objects.Where(o => o.tag == "Flesh"))
        {
            Object.Destroy(enemy);
        }
        ObjectiveManager.Instance.isPickedUp = true;
    }

    static int Ads(string printed)
    {
        // The printed ad lines carry this prefix, as in "ad: Heyzap interstitial", so the count is
        // the number of ads shown.
        return Regex.Matches(printed, "ad: ").Count;
    }

    [Fact]
    public void StartShowsTheChosenMissionTutorialAndObjectiveAndTakesTheDocumentsMarker()
    {
        // Set before the mission starts, so the slider check below shows GamePlay loading the
        // saved sensitivity.
        Save.mouseSensitivity = 0.6f;
        GameManager game = Mission(2);

        // Only the chosen mission's object is active: index 2 of five for level 2.
        Assert.Equal(new[] { false, false, true, false, false }, game.missions.Select(m => m.activeSelf));
        Assert.True(Shown("tutorialPanel") && Shown("levelObjectives[2]") && !Shown("levelObjectives[0]"));
        Assert.Equal(0.6f, game.mouseSensitivitySlider.value);
        Assert.Same(Named("ImportantDocument").GetComponent<MapMarker>(), game.mapMarker);
        Assert.False(Shown("showHintText"));
    }

    [Fact]
    public void LevelFourKeepsTheScenesMarkerAndShowsTheHintTextForFiveSeconds()
    {
        GameManager game = Mission(4);
        // Unlike level 2, level 4 leaves the manager's marker on something other than the
        // document.
        Assert.NotSame(Named("ImportantDocument").GetComponent<MapMarker>(), game.mapMarker);
        Assert.True(Shown("showHintText") && Shown("levelObjectives[4]"));
        // 45 frames bring the clock to 4.5 s, where the hint still shows; six more frames reach
        // 5.1 s, past five seconds, and it is hidden.
        Wait(4.5f);
        Assert.True(Shown("showHintText"));
        Wait(0.6f);
        Assert.False(Shown("showHintText"));
    }

    [Fact]
    public void EachTutorialTapShowsTheNextImageAndTheTapAfterTheLastClosesIt()
    {
        GameManager game = Mission(0);
        for (int i = 0; i < 3; i++)
        {
            Tap(game, "NextTutorial");
            // Where collects the indices of active images, so {i} means image i alone is shown
            // after tap i.
            Assert.Equal(new[] { i }, Enumerable.Range(0, 3).Where(j => game.tutorialImages[j].activeSelf));
        }
        // A fourth tap past the last image closes the tutorial and leaves time running at scale 1.
        Tap(game, "NextTutorial");
        Assert.True(!Shown("tutorialPanel") && Shown("gamePlayPanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SkipClosesTheTutorialAndShowsTheBanner()
    {
        Mission(0).OnSkipButton();
        Assert.False(Shown("tutorialPanel"));
        Assert.True(GoogleMobileAdsManager.Instance.isBannerShown);
    }

    [Fact]
    public void TheHudFollowsHealthAndGrenadesAndShowsEachShotStatusForItsTime()
    {
        GameManager game = Mission(0);
        // The HUD only picks up the new values after a frame; the grenade text carries a leading
        // space.
        Player.hitPoints = 70;
        game.playerWeap.grenades = 5;
        Wait(0.1f);
        Assert.Equal(70, game.healthSlider.value);
        Assert.Equal(" 5", game.grenadeCounterText.text);

        // Both statuses start together: after 0.4 s only the vibrating text is gone, and after 0.9
        // s the floating one is too.
        game.ShowShotStatus();
        game.BodyShotStatus();
        Assert.True(Shown("shotStatusVibratingTextObject") && Shown("shotStatusFloatingTextObject"));
        Wait(0.4f);
        Assert.True(!Shown("shotStatusVibratingTextObject") && Shown("shotStatusFloatingTextObject"));
        Wait(0.5f);
        Assert.False(Shown("shotStatusFloatingTextObject"));
    }

    [Fact]
    public void TheAchievementShowsForItsTimeAndTheHintDoublesTheMarkerForFiveSeconds()
    {
        GameManager game = Mission(0);
        // The achievement lasts the 2 s passed in and the hint lasts five, so at 2.1 s only the
        // hint remains. At 5.1 s the marker is back to scale one.
        game.StartCoroutine(game.StartWaitTime(2));
        game.OnHintsEnableButton();
        Assert.True(Shown("achievementUnlockedImageObject") && Shown("hints"));
        Assert.Equal(Vector3.one * 2, game.mapMarker.markerImage.rectTransform.localScale);
        Wait(2.1f);
        Assert.True(!Shown("achievementUnlockedImageObject") && Shown("hints"));
        Wait(3);
        Assert.False(Shown("hints"));
        Assert.Equal(Vector3.one, game.mapMarker.markerImage.rectTransform.localScale);
    }

    [Fact]
    public void FromOneToThirtyHpTheRefillDialogPausesAndCloseResumesForTheRestOfTheMission()
    {
        GameManager game = Mission(0);
        // One HP opens the dialog and stops time. After Close, 20 HP is still within the range,
        // yet no dialog reopens.
        Player.hitPoints = 1;
        Wait(0.1f);
        Assert.True(Shown("adDialogBox"));
        Assert.Equal(0, Time.timeScale);

        game.OnCloseButton();
        Player.hitPoints = 20;
        Wait(0.1f);
        Assert.False(Shown("adDialogBox"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AWatchedVideoFromTheDialogOrThePlusButtonRefillsToFullHealth()
    {
        GameManager game = Mission(0);
        Player.hitPoints = 20;
        Wait(0.1f);
        // A watched video from the open dialog restores 100 HP and closes the dialog. The plus
        // button below does the same from 50 HP without stopping time.
        game.WatchHealthVideo();
        Wait(0.1f);
        Assert.Equal(100, Player.hitPoints);
        Assert.False(Shown("adDialogBox"));

        Player.hitPoints = 50;
        Click("plusButton");
        Wait(0.1f);
        Assert.Equal(100, Player.hitPoints);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BelowOneHpTheGameOverPanelComesAtHalfASecondWithOneAdThenTimeStops()
    {
        Mission(0);
        // Zero HP shows nothing at 0.5 s and the panel at 0.7 s. The extra 2 s inside the capture
        // prove that only one ad is printed over the whole span.
        Player.hitPoints = 0;
        string printed = Printed(() =>
        {
            Wait(0.5f);
            Assert.False(Shown("gameOverPanel"));
            Wait(0.2f);
            Assert.True(Shown("gameOverPanel"));
            Wait(2);
        });
        Assert.Equal(1, Ads(printed));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void WinningLevelZeroUnlocksWeaponOneAndLevelOneAndBanksTheReward()
    {
        GameManager game = Mission(0);
        // A single kill plus the pickup leaves gold at 0, so this is not yet a win.
        Object.Destroy(Named("enemy0"));
        ObjectiveManager.Instance.isPickedUp = true;
        Wait(0.1f);
        Assert.Equal(0, Save.gold);

        KillAllAndPickUp();
        string printed = Printed(() => Wait(1.2f));
        // The save is read back from PlayerPrefs, proving the reward was written out and not only
        // held in memory.
        SaveState saved = Helper.Deserialize<SaveState>(PlayerPrefs.GetString("save"));
        Assert.Equal(new[] { 3, 3, 100 }, new[] { saved.weaponOwned, saved.levelUnlocked, saved.gold });
        Assert.Equal("TOTAL REWARD:100", game.totalRewardText.text);
        Assert.Equal("ENEMY KILLED:0", game.enemyKilledText.text);
        Assert.True(Shown("gameWinPanel"));
        Assert.Equal(1, Ads(printed));
        Assert.Equal(0, Time.timeScale);

        // Setting isGameEnded and running one frame raises gold from 100 to 200.
        game.isGameEnded = true;
        Wait(0.1f);
        Assert.Equal(200, Save.gold);
    }

    [Fact]
    public void AfterAHealthRefillTheDoubleRewardPaysAgainAndShowsTheDoubledReward()
    {
        GameManager game = Mission(0);
        Player.hitPoints = 50;
        // The health refill happens before the win; then the multiply button pays again, taking
        // gold from 100 to 200.
        Click("plusButton");
        Wait(0.1f);
        KillAllAndPickUp();
        Wait(1.2f);

        Click("multiplyRewardButton");
        Wait(0.1f);
        Assert.Equal(200, Save.gold);
        Assert.Equal("TOTAL REWARD:200", game.totalRewardText.text);
        Assert.True(Shown("gameWinPanel"));
    }

    [Fact]
    public void PauseShowsAnAdAndStopsTimeResumeRunsItAndThePanelsSwitch()
    {
        GameManager game = Mission(0);
        // The pause runs inside the capture, with 0.6 s of frames, so exactly one ad is counted.
        string printed = Printed(() =>
        {
            game.OnPauseButton();
            Wait(0.6f);
        });
        Assert.Equal(1, Ads(printed));
        Assert.True(Shown("gamePause") && Shown("pausePanel"));
        Assert.Equal(0, Time.timeScale);
        game.OnSettingsPanel();
        Assert.True(Shown("settingsPanel") && !Shown("pausePanel"));

        // Resume hides every pause panel and restarts time; the objective panel then stops time
        // again within 0.4 s.
        game.OnResumeButton();
        Assert.True(!Shown("gamePause") && !Shown("settingsPanel"));
        Assert.Equal(1, Time.timeScale);
        game.OnObjectiveButton();
        Wait(0.4f);
        Assert.True(Shown("objectivePanel"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void InGameSettingsAreSavedAndApplied()
    {
        GameManager game = Mission(0);
        // The saved quality keeps 1.7, but the applied level is 1: the fraction is dropped, not
        // rounded up.
        game.OnSetQuality(1.7f);
        game.OnMusicButton(0.3f);
        game.OnSoundButton(0.6f);
        game.OnMouseSensitivitySlider(0.9f);
        Wait(0.1f);

        SaveState saved = Helper.Deserialize<SaveState>(PlayerPrefs.GetString("save"));
        Assert.Equal(new[] { 1.7f, 0.3f, 0.6f, 0.9f }, new[] { saved.quality, saved.musicLevel, saved.soundLevel, saved.mouseSensitivity });
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // Music volume lands on the manager's own source and sound volume on SoundManager's.
        Assert.Equal(new[] { 0.3f, 0.6f }, new[] { game._audio.volume, SoundManager.Instance._sound.volume });
    }

    [Fact]
    public void RestartReloadsTheMissionAndHomeGoesStraightToTheMainMenuWithTheLoadingBar()
    {
        GameManager game = Mission(0);
        // Restart reloads GamePlay, so after 0.5 s a new manager is the instance. Home at 0.2 s
        // still has the same manager mid-load, with the bar partly filled.
        game.OnRestartButton();
        Assert.True(Shown("loadingPanel"));
        Wait(0.5f);
        Assert.NotSame(game, GameManager.Instance);

        game = GameManager.Instance;
        game.OnHomeButton();
        Wait(0.2f);
        Assert.Same(game, GameManager.Instance);
        Assert.True(Shown("loadingPanel"));
        Assert.InRange(game.loadingSlider.value, 0.1f, 0.9f);
        Wait(0.3f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheGrenadeVideoIsShownAndGrantsNothing()
    {
        GameManager game = Mission(0);
        Player.hitPoints = 50;
        Assert.Contains("ad: Unity Ads rewarded video", Printed(game.WatchGrenadeVideo));
        Wait(0.1f);
        // After the video, health, gold and grenades stay at 50, 0 and 3.
        Assert.Equal(new[] { 50f, 0, 3 }, new float[] { Player.hitPoints, Save.gold, game.playerWeap.GetGrenadeAmount() });
    }

    [Fact]
    public void TheReadyAdIsHeyzapsWhileGooglesInterstitialIsNotLoaded()
    {
        GameManager game = Mission(0);
        // The trimmed output is the Heyzap line alone, so tapping ShowReadyAd shows exactly one
        // ad, and not Google's.
        Assert.Equal("ad: Heyzap interstitial", Printed(() => Tap(game, "ShowReadyAd")).Trim());
    }
}
