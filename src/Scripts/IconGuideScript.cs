using UnityEngine;
using UnityEngine.SceneManagement;

public class IconGuideScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The guide screen starts with the cursor hidden and locked to the window.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Main Menu");
    }
}
