/*
 * Keeps a particle effect at a fixed offset from the wandering ghost while the ghost is active.
 * ActiveWonderGhostParticle snaps the effect into place and shows it when a ghost spawns.
 * ReadyToDestroy hides it two seconds after the ghost ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WanderGhostParticleScript : MonoBehaviour
{
    [Header("Wander Ghost")]
    [SerializeField]
    private Transform transform_WanderGhost;

    void FixedUpdate()
    {
        UpdateParticlePosition();
    }

    private void UpdateParticlePosition()
    {
        if (transform_WanderGhost.gameObject.activeInHierarchy)
        {
            this.transform.position = transform_WanderGhost.position;

            this.transform.Translate(new Vector3(0, 1.0f, -0.1950002f), Space.Self);
        }
    }

    public void ReadyToDestroy()
    {
        StartCoroutine(DestoryCountdown());
    }

    IEnumerator DestoryCountdown()
    {
        yield return new WaitForSeconds(2);
        this.gameObject.SetActive(false);
    }

    public void ActiveWonderGhostParticle()
    {
        // Stops a pending hide countdown from a previous ghost so it cannot hide the effect that
        // is about to be shown.
        StopAllCoroutines();
        this.transform.position = transform_WanderGhost.position;
        this.transform.rotation = transform_WanderGhost.rotation;

        this.transform.Rotate(new Vector3(0, 1, 0), 180);
        this.transform.Translate(new Vector3(0, 1.0f, -0.1950002f), Space.Self);
        this.gameObject.SetActive(true);
    }
}
