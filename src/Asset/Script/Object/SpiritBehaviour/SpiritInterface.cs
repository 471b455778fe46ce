using UnityEngine;

/// <summary>
/// Put on every spirit that can be killed. The spirit behaviour adds its Dead function to deadDelegate,
/// and whatever kills the spirit (eg: a lit candle) invokes it.
/// </summary>
[AddComponentMenu("Project/Spirit/Spirit Interface")]
public class SpiritInterface : MonoBehaviour
{
    public delegate void DeadDelegate();
    [HideInInspector]
    public DeadDelegate deadDelegate;
}
