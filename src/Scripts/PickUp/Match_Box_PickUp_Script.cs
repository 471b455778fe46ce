/*
 * On pickup, adds a random number of matches to the player's inventory and deactivates the box.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Match Box/Pick Up Match Box Script")]
public class Match_Box_PickUp_Script : MonoBehaviour
{
    PickUpObjectBase pickUpBase;
    public int maxQuantityInBox = 5;

    private void Awake()
    {
        pickUpBase = GetComponent<PickUpObjectBase>();
        pickUpBase.pickUpDelegate += ItemPickUp;
    }

    void ItemPickUp()
    {
        // Integer Random.Range excludes its upper bound, so the default 5 gives 1 to 5 matches.
        int quantity = Random.Range(1, maxQuantityInBox + 1);

        GameManager.playerInventoryStatus.matcheClass.AddMatche(quantity);
        gameObject.SetActive(false);
    }
}
