/*
 * Builds the mission selection screen. Each child button of levelSelectionPanel is wired to its
 * index, and lock icons follow SaveManager's unlock bits. Picking an unlocked mission stores it as
 * currentLevel and shows its description and preview. The start button stays disabled until such a
 * pick; it then shows an interstitial and loads GamePlay behind a progress bar.
 */
using BelroTo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{

    public GameObject loadingPanel;
    public Transform levelSelectionPanel;
    public GameObject[] description;
    public GameObject[] selectedMissionImage;
    public Slider loadingSlider;
    public Button selectButton;


    void Start()
    {
        InitLevelButton();
        selectButton.interactable = false;
    }

    void InitLevelButton()
    {
        int index = 0;
        foreach (Transform child in levelSelectionPanel)
        {
            // Each listener captures a copy made in this pass, so it keeps its own index.
            // Capturing index itself would give every button the final count.
            var currentIndex = index;
            Button button = child.GetComponent<Button>();
            button.onClick.AddListener(() => OnLevelSelect(currentIndex));

            // Level 0 is unlocked on every visit, and UnlockLevel also saves.
            if (index == 0)
            {
                SaveManager.Instance.UnlockLevel(index);
            }

            if (SaveManager.Instance.isLevelUnlocked(index))
            {
                // Each child needs a child named LockImage, and index follows the order being
                // iterated.
                levelSelectionPanel.GetChild(index).Find("LockImage").gameObject.SetActive(false);
            }
            else
            {
                levelSelectionPanel.GetChild(index).Find("LockImage").gameObject.SetActive(true);
            }
            index++;
        }
    }

    void DisableAllDescriptions()
    {
        foreach (var item in description)
        {
            item.SetActive(false);
        }
    }

    void DisableAllSelectedMissionImages()
    {
        foreach (var item in selectedMissionImage)
        {
            item.SetActive(false);
        }
    }

    IEnumerator LoadAsynchronously(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        loadingPanel.SetActive(true);
        while (!operation.isDone)
        {
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            loadingSlider.value = progress;
            yield return null;
        }
    }

    void ShowAd()
    {
        GoogleMobileAdsManager.Instance.ShowInterstitial();
    }

    void OnLevelSelect(int currentIndex)
    {
        SoundManager.Instance.PlayButtonSound();
        // A locked pick disables start but leaves the previous description and currentLevel as
        // they were.
        if (!SaveManager.Instance.isLevelUnlocked(currentIndex))
        {
            selectButton.interactable = false;
        }
        else
        {
            // Set in memory only; SaveManager survives the scene load, so GamePlay reads this
            // value. description and selectedMissionImage need an entry for each button index.
            SaveManager.Instance.state.currentLevel = currentIndex;
            DisableAllDescriptions();
            DisableAllSelectedMissionImages();
            description[currentIndex].SetActive(true);
            selectedMissionImage[currentIndex].SetActive(true);
            selectButton.interactable = true;
        }
    }


    public void OnStartButton()
    {
        SoundManager.Instance.PlayFireSound();
        GoogleMobileAdsManager.Instance.ShowInterstitial();
        StartCoroutine(LoadAsynchronously("GamePlay"));
    }

    public void OnBackButton()
    {
        MainMenuManager.Instance.OnNoButton();
    }

}
