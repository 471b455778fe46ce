/*
 * Trigger on one candle of the nine-sided gram that accepts or rejects items dropped into it.
 * Tagged asset items that are not the player, a spirit, an agent or a teleport are checked with
 * the parent NineSideGramBehaviour. The correct item plays effects, is frozen and shown above the
 * candle, then moved to the reposition point, after which this object deactivates. A wrong item is
 * thrown back with an ExplodeScript. NineSideGramBehaviour also calls DisableAndResetObject and
 * SetToDropInPosition when it restores saved progress.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Project/Nine Side Gram/Candle Collider Script")]
public class CandleColliderScript : MonoBehaviour
{
    public Transform dropInItemRepositionPoint;

    private void OnTriggerEnter(Collider colli)
    {
        // Only objects with an AssetTag are judged, and the player, spirits, agents and teleports
        // are ignored.
        if (colli.gameObject != GameManager.playerObject && !colli.gameObject.CompareTag("Spirit") && !colli.gameObject.CompareTag("Agent") && !colli.gameObject.CompareTag("Teleport") && colli.gameObject.GetComponent<AssetTag>())
        {
            NineSideGramBehaviour nsgScript = GetComponentInParent<NineSideGramBehaviour>();
            if (nsgScript.CheckIsDesireItem(colli.gameObject))
            {
                nsgScript.itemDropInParticle.Play();
                nsgScript.successAudioSource.Play();
                DisableAndResetObject(colli.gameObject);
                // The item stays over the candle for three quarters of the drop-in particle's
                // duration; a 2 s particle gives 1.5 s.
                StartCoroutine(DropInItemDisappearCorutine(colli.gameObject, nsgScript.itemDropInParticle.main.duration * 0.75f));
            }
            else if (transform.childCount == 2)
            {
                // Reached only when the candle has exactly two children; the object at child index
                // 1 entering is ignored.
                if (colli.gameObject == transform.GetChild(1).gameObject)
                    return;

                if (HintSystemScript.instance != null)
                {
                    HintSystemScript.instance.NineSideGrams_WrongDollGuide();
                }

                // Pushes the wrong item along the player's facing direction tilted one unit
                // upward, with strength explode_Value.
                colli.gameObject.AddComponent<ExplodeScript>().Initialize(GameManager.playerObject.transform.forward + new Vector3(0f, 1f, 0f), nsgScript.explode_Value);
                nsgScript.explode_AudioSource.Play();
            }
        }
    }

    private IEnumerator DropInItemDisappearCorutine(GameObject dropInItem, float time)
    {
        // Shown upright, half a unit above the candle, while the drop-in particle plays.
        dropInItem.transform.position = transform.position + new Vector3(0, 0.5f, 0f);
        dropInItem.transform.rotation = Quaternion.Euler(0, 0, 0);
        yield return new WaitForSeconds(time);

        dropInItem.transform.position = dropInItemRepositionPoint.position;
        dropInItem.transform.rotation = Quaternion.Euler(0, Random.value * 360f, 0f);
        NineSideGramBehaviour ng = GetComponentInParent<NineSideGramBehaviour>();
        ng.itemRepositionParticle.transform.position = dropInItemRepositionPoint.position;
        ng.itemRepositionParticle.Play();

        yield return new WaitForSeconds(ng.itemRepositionParticle.main.duration);
        // Turns off this candle's own object once the reposition particle has finished.
        this.gameObject.SetActive(false);
    }

    public void DisableAndResetObject(GameObject targetObject)
    {
        targetObject.GetComponent<Rigidbody>().isKinematic = true;
        targetObject.GetComponent<AssetTag>().isHoldAble = false;

        // Hides the candle's second child, so every candle needs at least two children.
        transform.GetChild(1).gameObject.SetActive(false);
        GetComponent<Collider>().enabled = false;
    }

    public void SetToDropInPosition(GameObject targetObject)
    {
        targetObject.transform.position = dropInItemRepositionPoint.position;
        targetObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }
}
