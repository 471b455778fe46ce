/*
 * Shows the camera object while the player's phone is in Gallery mode and hides it otherwise. The
 * cached flag means SetActive runs only when the mode changes.
 */
using UnityEngine;

public class FakeRoomScript : MonoBehaviour
{
    bool cameraActive;
    public GameObject fakeRoomCamera;
    // Start is called before the first frame update
    void Start()
    {
        cameraActive = fakeRoomCamera.activeInHierarchy;
    }

    private void FixedUpdate()
    {
        if(GameManager.playerBehaviourScript.phoneModeStat.Equals(PlayerBehaviorScript.PhoneModeStat.Gallery))
        {
            if (!cameraActive)
            {
                fakeRoomCamera.SetActive(true);
                cameraActive = true;
            }
        }
        else
        {
            if (cameraActive)
            {
                fakeRoomCamera.SetActive(false);
                cameraActive = false;
            }
        }
    }
}
