/*
 * A trigger puzzle that accepts one target object. When that object enters, the collider turns
 * solid and the object is stripped to its mesh and centred in the circle. Fire effects then play
 * and _event fires. After fireDuration seconds the effects stop, the collider and the object are
 * disabled, and the after-burn event is invoked. Any other tagged physics object except the player
 * gets an ExplodeScript and plays a rejection sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ChalkCircleScript : MonoBehaviour {

    [Header("Chalk Circle")]
    public float fireDuration = 3;
    public ParticleSystem fireParticle;
    public GameObject fireLight;

    [Header("Target")]
    public GameObject targetDropIn;

    [Header("Event")]
    public UnityEvent _event;

    [Header("Event After Burn")]
    public UnityEvent _AfterBurnEvent;

    [Header("Drop In Item")]
    public AudioSource wrongItemAudioSource;


    /// <summary>
    /// Set once the target has entered, so the burn sequence can start only one time.
    /// </summary>
    bool objectIn;

    void ActiveMomment()
    {
        // Making the collider solid also stops it from raising further trigger events.
        GetComponent<BoxCollider>().isTrigger = false;

        DestroyItemComponent(targetDropIn);

        // The collider's centre is converted from local to world space, so the object lands in the
        // middle of the circle.
        targetDropIn.transform.position = transform.TransformPoint(GetComponent<BoxCollider>().center);
        targetDropIn.transform.rotation = new Quaternion(0, 0, 0, 1);


        fireLight.SetActive(true);
        fireParticle.Play();

        StartCoroutine(UnlockCoroutine());

        if (_event != null)
            _event.Invoke();
    }

    IEnumerator UnlockCoroutine()
    {
        yield return new WaitForSeconds(fireDuration);

        fireParticle.Stop();
        fireLight.SetActive(false);

        GetComponent<BoxCollider>().enabled = false;
        targetDropIn.SetActive(false);

        // Only listeners set in the Inspector are counted. Listeners added only at runtime are
        // skipped by this check.
        if(_AfterBurnEvent.GetPersistentEventCount() != 0)
        {
            _AfterBurnEvent.Invoke();
        }
    }

    /// <summary>
    /// We do not allow rigidBody and other unrelated components to be added to target
    /// </summary>
    /// <param name="item"></param>
    void DestroyItemComponent(GameObject item)
    {
        Component[] componentList = item.GetComponents<Component>();

        foreach (Component component in componentList)
        {
            
            // Types are compared exactly, so subclasses of the kept types are destroyed as well.
            // Destroy takes effect at the end of the frame.
            if (component.GetType() != typeof(Transform) && component.GetType() != typeof(MeshFilter) && component.GetType() != typeof(MeshRenderer))
            {
                Destroy(component);
            }
                
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (objectIn)
            return;

        // The reference check matches only the assigned target object itself.
        if (ReferenceEquals(other.gameObject, this.targetDropIn))
        {
            ActiveMomment();
            objectIn = true;
        }

        else if(!ReferenceEquals(other.gameObject, GameManager.playerObject) && !ReferenceEquals(other.gameObject, this.targetDropIn)
            && other.gameObject.GetComponent<Rigidbody>() && !ReferenceEquals(other.gameObject.GetComponent<AssetTag>(), null))
        {
            // Objects that carry both a Rigidbody and an AssetTag and are not the player or the
            // target get an ExplodeScript and the rejection sound.
            other.gameObject.AddComponent<ExplodeScript>().Initialize(false, 10f, false);
            wrongItemAudioSource.PlayOneShot(wrongItemAudioSource.clip);
        }
    }

}
