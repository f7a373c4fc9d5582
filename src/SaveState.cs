/// <summary>
/// Everything SaveManager keeps under its one key. The initial values are the first-run defaults.
/// </summary>
public class SaveState
{
    // levelUnlocked and weaponOwned are bit masks, bit i meaning level or weapon i.
    public int gold = 0;
    public int levelUnlocked = 1;
    public int weaponOwned = 1;
    public int currentLevel = 0;
    public int currentMap = 0;

    public float quality = 0;
    public float musicLevel = 1;
    public float soundLevel = 1;
    public float mouseSensitivity = 0;

    public bool oneTime = true;
}
