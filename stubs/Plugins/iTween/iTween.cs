// Stand-in for Pixelplacement's iTween (ShakeRotation only): an iTween component on the target turns it by a
// random angle within the amount each frame, shrinking to nothing over the time, then restores it and goes.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 amount;
    float time;
    float elapsed;
    Quaternion original;

    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        // Real iTween adds a new component for each call. This stub reuses the one already on the
        // target.
        iTween shake = target.GetComponent<iTween>();
        if (shake == null)
        {
            shake = target.AddComponent<iTween>();
            shake.original = target.transform.localRotation;
        }
        // A new shake on a shaking object starts over from the rotation it had before the first
        shake.amount = amount;
        shake.time = time;
        shake.elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            transform.localRotation = original;
            Destroy(this);
            return;
        }
        float left = 1f - elapsed / time;
        Vector3 offset = new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
        transform.localRotation = original * Quaternion.Euler(offset * left);
    }
}
