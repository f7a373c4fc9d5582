/*
 * Keeps the player's SaveState in memory and stores it as one serialized string under the
 * PlayerPrefs key "save". Levels and weapons are bit masks in which index n is bit n. Most
 * mutators save at once; UnlockWeapon leaves saving to its caller.
 */
using UnityEngine;

/// <summary>
/// Persistent save holder. It survives scene loads, and each new instance replaces Instance and
/// destroys the old copy.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance { get; set; }
    public SaveState state;
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
        Load();
    }

    void Update()
    {
        // Pressing U unlocks levels 0 to 15.
        if (Input.GetKeyDown(KeyCode.U))
        {
            UnlockAllLevels();
        }
        // Pushes the saved sound level onto SoundManager every frame, replacing any other volume
        // set on it.
        SoundManager.Instance._sound.volume = Instance.state.soundLevel;
    }
    public void Save()
    {
        PlayerPrefs.SetString("save", Helper.Serialize<SaveState>(state));
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("save"))
        {
            state = Helper.Deserialize<SaveState>(PlayerPrefs.GetString("save"));
        }
        else
        {
            // With no stored key, the default state is written at once so later loads find it.
            state = new SaveState();
            Save();
        }
    }

    public bool isLevelUnlocked(int index)
    {
        // For example, a mask of 5 (binary 101) reports levels 0 and 2 as unlocked.
        return (state.levelUnlocked & (1 << index)) != 0;
    }

    public void UnlockLevel(int index)
    {
        state.levelUnlocked |= 1 << index;
        Save();
    }

    public void UnlockAllLevels()
    {
        for (int i = 0; i <= 15; i++)
        {
            state.levelUnlocked |= 1 << i;
            Save();
        }
    }

    public bool isWeaponOwned(int index)
    {
        return (state.weaponOwned & (1 << index)) != 0;
    }

    public bool BuyWeapon(int index, int cost)
    {
        // When gold is short nothing changes; equal gold is enough and leaves 0.
        if (state.gold >= cost)
        {
            state.gold -= cost;
            UnlockWeapon(index);
            Save();
            return true;
        }
        return false;
    }

    public void UnlockWeapon(int index)
    {
        state.weaponOwned |= 1 << index;
    }

    public void ResetSave()
    {
        // Removes only the stored key. state keeps its values in memory, and a later Save writes
        // them back.
        PlayerPrefs.DeleteKey("save");
    }

}
