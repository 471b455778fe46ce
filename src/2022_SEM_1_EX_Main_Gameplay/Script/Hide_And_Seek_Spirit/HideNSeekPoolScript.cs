/*
 * Spawns the hide-and-seek spirit at startingSpawnPosRot whenever this object is enabled. Restart
 * parks the spirit through EndOfTask(true) and then initializes it again at that same pose.
 */
using UnityEngine;

[AddComponentMenu("Project/Spirit/Hide and Seek Spirit/Hide And Seek Pool Script")]
public class HideNSeekPoolScript : MonoBehaviour
{
    public GameObject movePosition;
    public Transform startingSpawnPosRot;
    public GameObject HideNSeekSprit;

    private void OnEnable()
    {
        Spawn();
    }

    private void Spawn()
    {
        HideNSeekSprit.SetActive(true);
        HideNSeekSprit.GetComponent<HideAndSeekSpiritBehaviour>().Initialize(startingSpawnPosRot.position, startingSpawnPosRot.rotation);
    }

    private void Restart()
    {
        HideAndSeekSpiritBehaviour spiritScript = HideNSeekSprit.GetComponent<HideAndSeekSpiritBehaviour>();
        // EndOfTask leaves the spirit inactive, so it is switched back on before Initialize.
        spiritScript.EndOfTask(true);
        HideNSeekSprit.SetActive(true);
        spiritScript.Initialize(startingSpawnPosRot.position, startingSpawnPosRot.rotation);
        HideNSeekSprit.SetActive(true);
    }
}
