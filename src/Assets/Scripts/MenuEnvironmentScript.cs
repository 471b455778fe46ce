/*
 * Turns on the menu camera that matches the saved demo progress. State 0 shows the pre-intro
 * camera and its companion object, 1 shows the after-intro camera and 2 shows the end camera.
 */
using UnityEngine;

public class MenuEnvironmentScript : MonoBehaviour 
{
    [Header("Camera")]
    public GameObject beforeIntroCamera;
    public GameObject beforeIntroCameraActiveObject;
    public GameObject afterIntroCamera;
    public GameObject endIntroCamera;

    void Start()
    {
        //0 = Haven't play / 1 = Played Before meet girl / 2 = Ended
        int _demotGameState = PlayerPrefs.GetInt("demoGameState");

        // Any other stored value turns on no camera.
        switch (_demotGameState)
        {
            case 0:
                beforeIntroCamera.SetActive(true);
                beforeIntroCameraActiveObject.SetActive(true);
                break;
            case 1:
                afterIntroCamera.SetActive(true);
                break;
            case 2:
                endIntroCamera.SetActive(true);
                break;
        }
    }
}
