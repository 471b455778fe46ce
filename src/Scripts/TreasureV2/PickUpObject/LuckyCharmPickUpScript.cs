/*
 * On pickup, plays the charm dialogue if a scripted gameplay setting exists, adds one lucky charm
 * piece to the inventory and deactivates this object.
 */
using UnityEngine;

public class LuckyCharmPickUpScript : MonoBehaviour {

    PickUpObjectBase pickUpObjectBase;

    void Awake()
    {
        pickUpObjectBase = GetComponent<PickUpObjectBase>();
        pickUpObjectBase.pickUpDelegate += ItemPickUp;
    }

    void ItemPickUp()
    {
        if (MainGameplayScriptedSetting.instance != null)
        {
            MainGameplayScriptedSetting.instance.PlayDialogueForSupportItem(SupportItem.Charm);
        }
        
        GameManager.playerInventoryStatus.luckyCharm.AddPiece();
        gameObject.SetActive(false);
    }
}
