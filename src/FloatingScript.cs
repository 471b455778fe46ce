/*
 * Lifts an object straight up with gravity off, spinning it slightly, until it has risen the
 * requested height. It then waits the given duration and turns gravity back on. When asked, it
 * throws the object at the player through ExplodeScript and raises a false alarm, and finally
 * removes itself. Initialize must be called to set the target height and the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Component Behaviour/Floating")]
public class FloatingScript : MonoBehaviour
{
    [HideInInspector]
    public float height;
    [HideInInspector]
    public float lastLong;
    private bool waitingEnd;
    public float floatingSpeed = 2f;
    private Vector3 rotateDirection = Vector3.zero;
    private bool callFalseAlarm;
    private bool throwPlayer;
    private float currentHeight;
    private Rigidbody rigidBody;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        // Each instance gets its own random spin axis.
        rotateDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
    }

    public void Initialize(float height, float duration, bool callFalseAlarm, bool throwPlayer)
    {
        float addHeight = 0;

        // Half the renderer's bounds height is added to the target. For example, height 1 with
        // extents.y 0.25 gives a target of 1.25.
        Renderer tempRenderer = GetComponent<Renderer>();

        if(tempRenderer != null)
        { 
            addHeight = tempRenderer.bounds.extents.y;
        }

        lastLong = duration;
        this.height = height + addHeight;
        this.callFalseAlarm = callFalseAlarm;
        this.throwPlayer = throwPlayer;

        // Initialize can run before Start, for example right after AddComponent, so the rigidbody
        // is fetched here when Start has not yet done it.
        if (rigidBody == null)
        {
            rigidBody = GetComponent<Rigidbody>();
        }

        rigidBody.useGravity = false;
    }

    private void FixedUpdate()
    {
        // currentHeight starts at 0. With speed 2 and a fixed step of 0.02, each step rises 0.04,
        // so a target of 1.25 takes 32 steps, since the loop continues while currentHeight is at
        // or below the target.
        if (currentHeight <= height)
        {
            float heightAddStep = floatingSpeed * Time.fixedDeltaTime;

            currentHeight += heightAddStep;
            rigidBody.position += new Vector3(0,heightAddStep,0);

            rigidBody.AddTorque(rotateDirection * floatingSpeed * Time.fixedDeltaTime);
        }
        else
        {
            if(!waitingEnd)
            {
                // The flag makes sure the end coroutine starts only once, even though FixedUpdate
                // keeps landing in this branch.
                waitingEnd = true;
                StartCoroutine(destoryCounter());
            }
        }
    }

    IEnumerator destoryCounter()
    {
        yield return new WaitForSeconds(lastLong);
        rigidBody.useGravity = true;

        // throwPlayer needs an AssetTag on the object. The force is the distance to the player ×
        // 10, which ExplodeScript then scales by mass × 50.
        if (throwPlayer && gameObject.GetComponent<AssetTag>().isExplodeAble)
        {
            gameObject.AddComponent<ExplodeScript>().Initialize(throwPlayer, Vector3.Distance(transform.position,GameManager.playerObject.transform.position) * 10, false);
        }

        if(callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
        Destroy(this);
    }
}
