/*
 * Older ghost that walks a NavMeshAgent toward the player, fading as it closes in, and drains
 * bravery on contact. Initialize places and wakes it, FixedUpdate re-aims the agent every physics
 * step, and OnTriggerEnter decides what touching the player costs. EndOfTask undoes all of that,
 * deactivates the object and tells the BuildUpManagement found in Awake. A contact while the ghost
 * is visible opens a short window, marked by offAroundLight, in which nearby candles are gathered
 * and then snuffed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
/*This script determine the behavior of ghost, responsible for checking player interaction and stopping the walking is player react.*/

[AddComponentMenu("Project/Spirit/Chasing Spirit/Old Script/Chasing Ghost Script")]
public class ChasingGhostBehavior : MonoBehaviour
{
    [Header("Chasing Ghost Behavior Details")]
    public GameObject playerObject;
    public float braveryLossAmount;

    private BuildUpManagement BUS;

    public SphereCollider sphereCollider;

    List<GameObject> inSightObject = new List<GameObject>();

    [Space(height: 3)] public GameObject deadParticlePool;

    bool offAroundLight;

    private void Awake()
    {
        // Looked up by object name, so the scene needs an object called Director System that
        // carries a BuildUpManagement.
        BUS = GameObject.Find("Director System").GetComponent<BuildUpManagement>();
    }

    public void Initialize(Vector3 spawningPosition)
    {
        transform.position = spawningPosition;
        GetComponent<AudioSource>().enabled = true;
        GetComponent<AudioSource>().Play();

        GetComponent<NavMeshAgent>().enabled = true;
        GetComponent<CapsuleCollider>().enabled = true;

        GetComponent<NavMeshAgent>().destination = playerObject.transform.position;
    }

    public void EndOfTask()
    {
        GetComponent<CapsuleCollider>().enabled = false;
        sphereCollider.enabled = false;

        GetComponent<NavMeshAgent>().enabled = false;
        GetComponent<AudioSource>().enabled = false;

        inSightObject.Clear();

        // Returns to the parent's pose so the next Initialize starts from a known place. The white
        // colour undoes the alpha fade.
        transform.position = transform.parent.position;
        transform.rotation = transform.parent.rotation;
        GetComponent<Renderer>().material.color = Color.white;

        offAroundLight = false;

        gameObject.SetActive(false);
        BUS.FalseAlarm();
    }

    private void FixedUpdate()
    {
        if (GetComponent<NavMeshAgent>().enabled)
        {
            // Re-aimed at the player each step. The alpha below is InverseLerp(2, 5) of the
            // distance: 3.5 units gives 0.5, 2 or closer gives fully transparent, and 5 or more
            // gives opaque.
            GetComponent<NavMeshAgent>().destination = playerObject.transform.position;

            //way to fade Ghost away when close
            GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r,
                GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b,
                Mathf.InverseLerp(2.0f, 5.0f, Vector3.Distance(playerObject.transform.position, transform.position)));
        }
    }

    #region Collision Detection

    private void OnTriggerEnter(Collider colli)
    {
        // Until a visible contact sets offAroundLight, triggers hit the player and props. After
        // that, only Candle-tagged triggers are collected, for OffLightCounter.
        if (!offAroundLight)
        {
            //If collide with player
            if (colli.gameObject.tag == "Player")
            {
                //If the Ghost in the view of the player
                if (GetComponent<Renderer>().isVisible)
                {
                    // Seen at contact: the full loss applies, and the sphere collider is switched
                    // on so surrounding candles enter the trigger during the window.
                    playerObject.GetComponent<PlayerStatusScript>().AddBravery(-braveryLossAmount);
                    offAroundLight = true;
                    sphereCollider.enabled = true;
                    StartCoroutine(OffLightCounter());
                }
                else
                {
                    // Unseen contact costs half the loss and despawns at once. The prop check
                    // below still runs for this collider.
                    playerObject.GetComponent<PlayerStatusScript>().AddBravery(-braveryLossAmount / 2);
                    EndOfTask();
                }
            }

            var itemCheck = colli.gameObject.GetComponent<AssetTag>();

            //Check of the item is interactable.
            if (itemCheck && itemCheck.isInteractObject)
            {
                //Skip Character Controller if true
                colli.gameObject.SendMessage("SpiritPassing");
            }
        }
        else if (offAroundLight && colli.gameObject.tag == "Candle")
        {
            inSightObject.Add(colli.gameObject);
        }
    }

    /// <summary>
    /// The 0.2 s wait lets the sphere collider gather candles. Each one gathered is then put out,
    /// and EndOfTask clears the list.
    /// </summary>
    IEnumerator OffLightCounter()
    {
        yield return new WaitForSeconds(0.2f);

        foreach (GameObject obj in inSightObject)
        {
            obj.GetComponent<CandlesBehaviour>().OffFire();
        }
        
        EndOfTask();
    }

    #endregion

    private void Observing(float braveryValue)
    {
        //Add Bravery
        playerObject.GetComponent<PlayerStatusScript>().AddBravery(braveryValue);

        GetComponent<ObservingInterface>().Reset();

        //Particle Effect
        deadParticlePool.GetComponent<DeadParticlePoolScript>()
            .SpawnDeadParticle(GetComponent<Renderer>().bounds.center);

        //Despawn this
        EndOfTask();
    }
}
