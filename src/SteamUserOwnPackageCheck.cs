/*
 * Adds a label to the version text when Steam's DLC list contains any of three listed app IDs. If
 * Steam is not initialised, the text is left unchanged.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class SteamUserOwnPackageCheck : MonoBehaviour {
    public Text versionText;

    private void Start() {
        if (!SteamManager.Initialized)
            return;
        
        int appCount = SteamApps.GetDLCCount();
        AppId_t appID;
        bool avail;
        string dlcName;
        
        for (int i = 0; i < appCount; i++) {
            // The return value reports whether data for this index was read, and 128 is the size
            // of the name buffer.
            bool available = SteamApps.BGetDLCDataByIndex(i, out appID, out avail, out dlcName, 128);
            if (available) {
                switch (appID.m_AppId) {
                    case 971870:
                    case 1735190:
                    case 970590:
                        versionText.text += "\n Review/Free/Development";
                        break;
                }
            }
        }
    }
}
