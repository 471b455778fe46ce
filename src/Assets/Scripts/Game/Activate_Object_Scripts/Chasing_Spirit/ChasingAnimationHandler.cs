/*
 * Relays CallEnd on this object to the assigned chasing spirit behaviour.
 */
using UnityEngine;

using SpiritSpecialBehaviour;

public class ChasingAnimationHandler : MonoBehaviour
{
    public ChasingSpiritBehaviour chasingSpiritBehaviourScript;

    void CallEnd()
    {
        chasingSpiritBehaviourScript.CallEnd();
    }
}
