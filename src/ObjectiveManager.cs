/*
 * Holds a scene singleton whose isPickedUp flag GameManager.CheckGameWin requires before a win. On
 * start it activates the objective text for the saved level. Levels 0 to 4 use the levelObjectives
 * entry at the same index; any other level shows none. A second instance destroys its own
 * GameObject.
 */
using BelroTo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ObjectiveManager : MonoBehaviour
{

    #region Robust Singleton

    public static ObjectiveManager Instance;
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
    [Header("Pick UP")]
    [Space(5)]
    [Tooltip("Check If Document is Picked up")]
    public bool isPickedUp;

    [Header("GameObjects")]
    [Header("Texts Obj")]
    [Space(5)]
    [Tooltip("For Objective Panel To Show Objectives")]
    public GameObject[] levelObjectives;

    #endregion
    void Awake()
    {
        MakeSingleton();
    }

    void Start()
    {
        UpdateObjectiveText();
    }

    void Update()
    {
    }

    void UpdateObjectiveText()
    {
        // Turns on only the current level's entry; the other entries keep their state from the
        // scene.
        if (SaveManager.Instance.state.currentLevel == 0)
        {
            levelObjectives[0].SetActive(true);
        }
        else if (SaveManager.Instance.state.currentLevel == 1)
        {
            levelObjectives[1].SetActive(true);
        }
        else if (SaveManager.Instance.state.currentLevel == 2)
        {
            levelObjectives[2].SetActive(true);
        }
        else if (SaveManager.Instance.state.currentLevel == 3)
        {
            levelObjectives[3].SetActive(true);
        }
        else if (SaveManager.Instance.state.currentLevel == 4)
        {
            levelObjectives[4].SetActive(true);
        }
    }
}
