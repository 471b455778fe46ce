/*
 * On start, frees and shows the cursor and saves demoGameState as 2 in PlayerPrefs.
 */
using UnityEngine;

public class DemoEndGameScript : MonoBehaviour {
    // Use this for initialization
    void Start() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        PlayerPrefs.SetInt("demoGameState", 2);
    }
}
