/*
 * Places a left or right footprint from the shared pool at that foot's position, using the parent
 * object's rotation, so this component must sit under a parent. The demon restarts the same pool
 * in its EndOfTask.
 */
using UnityEngine;

public class FootprintGeneratorManager : MonoBehaviour
{
    public FootprintPoolScript footprintPoolGameobject;
    public Transform leftFootTransform;
    public Transform rightFootTransform;

    public void SpawnLeftFootprint()
    {
        footprintPoolGameobject.SpawnFootprint(leftFootTransform.position, transform.parent.transform.rotation, FootprintPoolScript.FootprintDirection.Left);
    }

    public void SpawnRightFootprint()
    {
        footprintPoolGameobject.SpawnFootprint(rightFootTransform.position, transform.parent.transform.rotation, FootprintPoolScript.FootprintDirection.Right);
    }
}
