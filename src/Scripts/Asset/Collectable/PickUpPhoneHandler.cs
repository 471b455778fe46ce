/*
 * Takes over the pick-up callback of the sibling PickUpObjectBase. A pick-up then enables the
 * player's phone, optionally activates another object, fires the configured event and hides this
 * object.
 */
using UnityEngine;
using UnityEngine.Events;

public class PickUpPhoneHandler : MonoBehaviour
{
    private PickUpObjectBase pickUpBase;


    [Header("Others")]
    [Tooltip("This field can be empty")]
    public GameObject itemToActive;
    public UnityEvent eventAfterPickUp;

    void Awake()
    {
        pickUpBase = GetComponent<PickUpObjectBase>();

        // This assignment replaces whatever delegate was set on the pick-up base before.
        pickUpBase.pickUpDelegate = new PickUpObjectBase.PickUp(ItemPickUp);
    }

    private void ItemPickUp()
    {
        //Enable Phone
        GameManager.playerBehaviourScript.EnablePhone();


        //Extra Function - activity
        if(itemToActive != null)
            itemToActive.SetActive(true);

        //Extra Function - Event
        if (eventAfterPickUp != null)
            eventAfterPickUp.Invoke();


        //Destroy
        gameObject.SetActive(false);
    }
     
}
