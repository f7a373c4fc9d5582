// Stand-ins for the parts of the FPS kit that the scripts read: the player's hit points, the
// grenades that its weapons hold and the marker that shows an objective on the map.
using UnityEngine;
using UnityEngine.UI;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100;
    public float maximumHitPoints = 100;
}

public class PlayerWeapons : MonoBehaviour
{
    public int grenades = 3;

    public int GetGrenadeAmount()
    {
        return grenades;
    }
}

public class MapMarker : MonoBehaviour
{
    public Image markerImage;
}
