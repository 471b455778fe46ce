/*
 * Marker data for climbing or jumping off: the kind of action, the point it leads to, and the
 * distance within which it can be performed.
 */
using UnityEngine;

[AddComponentMenu("Project/Climbing or Jump Off/Action Tag")]
public class ActionTag : MonoBehaviour
{

    public enum JumpType{JumpHigh, JumpMedium, CrossOver, Nothing}
    
    [SerializeField]
    public JumpType jumpType;
    public Transform targetPoint;
    [SerializeField]
    public float distanceToPerformAction = 1;
}
