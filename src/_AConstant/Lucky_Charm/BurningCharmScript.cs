/*
 * While enabled, the object spins and rises in world space each physics step. After
 * floatingDuration seconds it deactivates itself and moves back to the luckyCharmManager object's
 * position, ready for LuckyCharmManager.SpawnBurningCharm to place and enable it again.
 */
using System.Collections;
using UnityEngine;

public class BurningCharmScript : MonoBehaviour
{
    [Header("Lucky Charm Manager")]
    public GameObject luckyCharmManager;

    public float floatingSpeed;
    public float floatingDuration;

    [Header("Details")]
    public float rotatingSpeed = 2.5f;

    private void OnEnable()
    {
        StartCoroutine(FloatingDuration());
    }

    private void FixedUpdate()
    {
        Floating();
    }

    void Floating()
    {
        transform.Rotate(new Vector3(1, 1, 1), rotatingSpeed * Time.deltaTime);
        transform.Translate(Vector3.up * floatingSpeed * Time.deltaTime, Space.World);
    }

    IEnumerator FloatingDuration()
    {
        yield return new WaitForSeconds(floatingDuration);
        gameObject.SetActive(false);
        transform.position = luckyCharmManager.transform.position;
    }
}
