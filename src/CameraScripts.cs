using UnityEngine;

/// <summary>
/// Places the main camera for each game state; Load must run first, because SetState uses the camera
/// reference it stores.
/// </summary>
public class CameraScripts
{
    public static Vector3 MenuOffPosition = new Vector3(0, 10000, 0);
    private GameObject _Camera;

    public void SetState(Main.State SCR)
    {
        switch (SCR)
        {
            // Menu view sits far above the board (y 10000) looking straight ahead; Game and
            // Tutorial share one top-down view at y 100.
            case Main.State.Menu: _Camera.transform.position = new Vector3(0, 10000, -100); _Camera.transform.localEulerAngles = new Vector3(0, 0, 0); break;
            case Main.State.Game: _Camera.transform.position = new Vector3(0, 100, 0.9f); _Camera.transform.localEulerAngles = new Vector3(90, 0, 0); break;
            case Main.State.Tutorial: _Camera.transform.position = new Vector3(0, 100, 0.9f); _Camera.transform.localEulerAngles = new Vector3(90, 0, 0); break;
        }
    }

    public void Load()
    {
        _Camera = Camera.main.gameObject;
        _Camera.transform.localPosition = MenuOffPosition;
    }
}
