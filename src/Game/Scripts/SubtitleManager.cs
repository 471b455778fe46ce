/*
 * Disables the subtitle system on this object during Awake when the stored subtitle flag equals 1.
 */
using UnityEngine;

public class SubtitleManager : MonoBehaviour
{
    void Awake ()
    {
        if(PlayerPrefs.GetInt(GeneralKeyName.Subtitle.ToString()) == 1)
        {
            GetComponent<NORMELORSubtitleSystem>().enabled = false;
        }
    }
}
