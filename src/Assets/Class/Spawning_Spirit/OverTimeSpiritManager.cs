/*
 * Places one overtime spirit behind the player for the current hour. Spawn maps the hour to a
 * configured spirit, and SetData activates it, sets it 1 unit above the player with the player's
 * rotation, then moves it distanceWithPlayer back along that facing. Reset deactivates all four
 * configured spirits.
 */
using UnityEngine;

public class OverTimeSpiritManager : MonoBehaviour
{
    [System.Serializable]
    public class OvertimeDetails
    {
        public GameObject overtimSpirit;
        public float distanceWithPlayer = 1f;
    }

    public OvertimeDetails awakening;
    public OvertimeDetails PFTSpirit;
    public OvertimeDetails WCSpirit;
    public OvertimeDetails demon;

    public void Spawn(int currentHour)
    {
        // Hours 0–2 and 8 use awakening, 3–5 and 9 use PFTSpirit, and 6, 7 and 10 use WCSpirit;
        // any other hour spawns nothing.
        switch (currentHour)
        {
            case 0:
            case 1:
            case 2:
            case (8):
                SetData(awakening.overtimSpirit, awakening.distanceWithPlayer);
                break;

            case 3:
            case 4:
            case 5:
            case 9:
                SetData(PFTSpirit.overtimSpirit, PFTSpirit.distanceWithPlayer);
                break;

            case (6):
            case (7):
            case (10):
                SetData(WCSpirit.overtimSpirit, WCSpirit.distanceWithPlayer);
                break;
        }
    }

    void SetData(GameObject targetObject, float distance)
    {
        // A spirit already active is left where it is, so repeated calls do not move it.
        if (targetObject.activeInHierarchy == true)
            return;

        targetObject.SetActive(true);
        targetObject.transform.position = GameManager.GMSelf.player_object.transform.position + (Vector3.up * 1);
        targetObject.transform.rotation = GameManager.GMSelf.player_object.transform.rotation;
        // Forward is read after copying the player's rotation, so a distance of 1 puts the spirit
        // 1 unit behind the player.
        targetObject.transform.position += targetObject.transform.forward * -distance;
    }

    public void Reset()
    {
        awakening.overtimSpirit.SetActive(false);
        PFTSpirit.overtimSpirit.SetActive(false);
        WCSpirit.overtimSpirit.SetActive(false);
        demon.overtimSpirit.SetActive(false);
    }
}
