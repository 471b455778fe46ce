/*
 * Receives calls on the demon's animated object and passes them on: door hits go to the demon
 * behaviour, blood effects to the player, and footsteps to a camera shake scaled by distance.
 * Start caches the demon and player transforms, so the player object must exist by then. A
 * footstep shakes only when both stand in the same floor band within shake_DistanceToStartShake,
 * and only on every few qualifying steps.
 */
using UnityEngine;

public class DemonAnimatorHandler : MonoBehaviour
{
    public DemonSpiritBehaviour demonSpiritBehaviour;


    #region Sound Shake

    //shake when sound
    [Header("Walk shake")]
    [SerializeField]
    private float shake_DistanceToStartShake = 10.0f;//if player and demon not within this distance no shake

    [SerializeField]
    private float shake_ShakeAmount = 5.0f;

    [SerializeField]
    private float shake_Duration = 0.5f;

    [SerializeField]
    private int shake_CountPerShake = 2;

    private float shake_CurrentShakeAmount;
    private int shake_ShakeCounter;

    //demon
    private Transform demonTransform;
    //player
    private Transform playerTransform;

    //position
    private Vector3 demonPos;
    private Vector3 playerPos;
    //stage
    private int demonY;
    private int playerY;
    //distance
    private float distance_PlayerDemon;

    #endregion


    private void Start()
    {
        demonTransform = demonSpiritBehaviour.transform;
        playerTransform = GameManager.playerObject.transform;
    }

    private void HitDoor()
    {
        demonSpiritBehaviour.HitDoor();
    }

    private void PlayFootStepSound()
    {
        ShakeScreen();
    }

    private void PlayFootStepRunSound()
    {
        ShakeScreen();
    }


    #region FootStepSound

    //in the same stage
    private bool isSameLevelAndWithinDistance()
    {
        bool returnBool = false;
        demonPos = demonTransform.position;
        playerPos = playerTransform.position;
        // The cast applies before the division, so height is truncated, then integer-divided by 4.
        // For example, y 7.9 gives 7/4 = 1, the same band as 4.0 to 7.99.
        demonY = (int)demonPos.y / 4;
        playerY = (int)playerPos.y / 4;
        if (demonY == playerY)
        {
            distance_PlayerDemon = Vector3.Distance(demonPos, playerPos);
            if(distance_PlayerDemon < shake_DistanceToStartShake)
            {
                returnBool = true;
            }
        }
        return returnBool;
    }

    private void ShakeScreen()
    {
        if(isSameLevelAndWithinDistance())
        {
            // The counter advances only on steps that pass the range check; far steps neither
            // shake nor count.
            if(shake_ShakeCounter != shake_CountPerShake)
            {
                shake_ShakeCounter++;
            }
            else
            {
                shake_ShakeCounter = 0;

                //smaller when further
                shake_CurrentShakeAmount = shake_ShakeAmount / distance_PlayerDemon;
                //set limit
                shake_CurrentShakeAmount = Mathf.Clamp(shake_CurrentShakeAmount, 0.1f, shake_ShakeAmount);
                // The amount is shake_ShakeAmount divided by distance, clamped to
                // 0.1..shake_ShakeAmount. With 5, a distance of 2.5 gives 2, and 0.5 gives 10,
                // which clamps to 5.
                GameManager.playerBehaviourScript.cameraShakeComponent.ShakeCamera(shake_CurrentShakeAmount, shake_Duration,false);
            }
        }
    }

    #endregion

    /// <summary>
    /// will be called by an animation event
    /// </summary>
    private void EnableBloodFx()
    {
        GameManager.playerBehaviourScript.EnableBloodEffect();
    }
}
