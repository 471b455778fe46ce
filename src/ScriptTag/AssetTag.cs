/*
 * Holds Inspector flags that describe how an asset may be handled, for other scripts to read.
 * Awake also adds helper components these flags depend on. A holdable object gets a
 * PickUpObjectChecking, switched off at once. An AssetPositionAndRotData is added to auto-return
 * objects that lack an AssetAutoRepositionRot, and to holdable objects that lack the data
 * component.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Asset Tag")]
public class AssetTag : MonoBehaviour 
{
	public bool isPhysicAble;
	public bool isInteractive;
	public bool isShakeAble;
	public bool isFloatAble;
	public bool isExplodeAble;

    [HeaderAttribute("For Holdable Object")]
    public bool colliderAndDrop;

	[Space(5)]
	public bool isInteractObject;
	public bool isExamineObject;

	[Space(5)]
	public bool isHoldAble;
	public bool isPickUpObject;
	public bool isAutoReturnObject;
	public bool isPushAble;

    [HeaderAttribute("Extra Tag")]
    public ExtraTag extraAssetTag;

    [Header("Object Size(For Demon and finding object usage)")]
    [Tooltip("Demon will knock object that is explodeable and ticked this variable")]
    public bool bigObject;
    [Tooltip("Demon will knock object that is explodeable and ticked this variable")]
    public bool smallObject;
    [Tooltip("Demon will return this object if this variable and isAutoReturnObject ticked")]
    public bool largeObject;

    private void Awake()
    {
        if (isHoldAble)
        {
            if (gameObject.GetComponent<PickUpObjectChecking>() == null)
            {
                // The component is added enabled and then disabled, which on an active object
                // triggers its OnEnable and OnDisable once each; its first-time flags swallow both
                // calls.
                gameObject.AddComponent<PickUpObjectChecking>().enabled = false;
            }
        }

        if (isAutoReturnObject)
            if (!gameObject.GetComponent<AssetAutoRepositionRot>())
            {
                gameObject.AddComponent<AssetPositionAndRotData>();
            }

        if (isHoldAble)
            if (!GetComponent<AssetPositionAndRotData>())
            {
                gameObject.AddComponent<AssetPositionAndRotData>();
            }				        
    }
}
