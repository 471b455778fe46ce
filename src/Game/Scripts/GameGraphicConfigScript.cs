/*
 * Applies the stored graphics settings to the listed cameras on Start, and again whenever Apply is
 * called.
 */
using UnityEngine;

public class GameGraphicConfigScript : MonoBehaviour {
    public GameObject[] allCamerasInScene;
    void Start ()
    {
        new GraphicsConfigure(allCamerasInScene);
    }

    public void Apply()
    {
        new GraphicsConfigure(allCamerasInScene);
    }
}
