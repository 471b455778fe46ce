/*
 * Keeps a portal turned toward the player about the vertical axis. When the player touches it, it
 * moves them to the teleport point and ends the game through the GameManager.
 */
using UnityEngine;

public class TeleportScript : MonoBehaviour
{
    public Transform teleportPoint;
    [Header("Object")]
    public GameObject TeleportPortalObject;
    public GameObject teleportImageCamera;
    public bool disableAfterTeleport = true;

    private void FixedUpdate()
    {
        TeleportPortalObject.transform.LookAt(GameManager.playerObject.transform, Vector3.up);
        // Only the yaw from LookAt is kept, so the portal stays upright when the player is above
        // or below it.
        TeleportPortalObject.transform.rotation = Quaternion.Euler(0, TeleportPortalObject.transform.eulerAngles.y, 0);

        teleportImageCamera.transform.rotation = TeleportPortalObject.transform.rotation;
    }
    void NearTeleportPlayDialogue()
    {
        if (Vector3.Distance(GameManager.playerObject.transform.position, transform.position) < 20)
        {
            // The hint flag is set before the dialog plays, so the dialog plays only once for that
            // hint data, and only while the player is within 20 units.
            if (!HintSystemScript.instance.hintData.activated_nearTeleport)
            {
                HintSystemScript.instance.hintData.activated_nearTeleport = true;

                MainGameplayScriptedSetting.instance.PlayDialogWhenPlayerNearTeleport();
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // This moves the object of whichever Player-tagged collider entered, then runs the end
            // sequence in order.
            other.gameObject.transform.position = teleportPoint.position;
            GameManager.GMSelf.Fog_ChangeToVisible();

            GameManager.GMSelf.ReachSafeHouse();
            GameManager.GMSelf.GameEnd();

            DirectorSystemScript.directorSystem.gameObject.SetActive(false);

            if (disableAfterTeleport)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
