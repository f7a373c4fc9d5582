/*
 * Wires each child of mapContentPanel to select a map by its index. Every pick plays a click,
 * hides any banner that is showing and stores currentMap. Only map 0 then loads the GamePlay scene
 * with a progress bar; other indexes just record the choice. The back button switches to the
 * weapon selection panel.
 */
using BelroTo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{

    public Transform mapContentPanel;
    public GameObject weaponSelectionPanel;
    public GameObject mapSelectionPanel;

    public GameObject loadingPanel;
    public Slider loadingBar;

    void Start()
    {
        InitMap();
    }

    void Update()
    {

    }

    void EnablePanel(GameObject activeMenu) // Pass the menu you want to show
    {
        weaponSelectionPanel.SetActive(false);
        mapSelectionPanel.SetActive(false);
        activeMenu.SetActive(true);

    }

    void InitMap()
    {
        int index = 0;
        foreach (Transform child in mapContentPanel)
        {
            // A per-pass copy, so each listener keeps its own index.
            var currentIndex = index;
            Button button = child.GetComponent<Button>();
            button.onClick.AddListener(() => OnMapSelect(currentIndex));
            index++;
        }
    }

    IEnumerator LoadAsynchronously(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        // Loading UI only shows for map 0, which is also the only map OnMapSelect loads.
        if (SaveManager.Instance.state.currentMap == 0)
        {
            loadingPanel.SetActive(true);
        }
        while (!operation.isDone)
        {
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            if (SaveManager.Instance.state.currentMap == 0)
            {
                loadingBar.value = progress;
            }
            yield return null;
        }
    }

    void OnMapSelect(int currentIndex)
    {
        SoundManager.Instance.PlayButtonSound();
        if (GoogleMobileAdsManager.Instance.isBannerShown)
        {
            GoogleMobileAdsManager.Instance.HideBanner();
        }
        // Kept in the in-memory save state; this method does not call Save.
        SaveManager.Instance.state.currentMap = currentIndex;

        if (SaveManager.Instance.state.currentMap == 0)
        {
            StartCoroutine(LoadAsynchronously("GamePlay"));
        }
    }



    public void OnBackButton()
    {
        SoundManager.Instance.PlayButtonSound();
        EnablePanel(weaponSelectionPanel);
    }
}
