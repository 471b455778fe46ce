/*
 * Gives this object's renderer material a random colour each time Interact is called.
 */
using UnityEngine;

public class InteractChangeColor : MonoBehaviour
{
    void Interact()
    {
        GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value);
    }
}
