/*
 * On pickup, hands this object to the jade manager and, when a scripted gameplay setting exists,
 * plays the jade support-item dialogue.
 */
using UnityEngine;

public class JadePickUp : MonoBehaviour
{
    private PickUpObjectBase pickUpBase;

    private void Awake()
    {
        pickUpBase = GetComponent<PickUpObjectBase>();
        pickUpBase.pickUpDelegate += ItemPickUp;
    }

    void ItemPickUp()
    {
        JadeManager.jadeManager.JadePickUp(gameObject);

        if (MainGameplayScriptedSetting.instance != null)
        {
            MainGameplayScriptedSetting.instance.PlayDialogueForSupportItem(SupportItem.Jade);
        }
    }
}
