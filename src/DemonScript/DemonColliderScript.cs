/*
 * Flags whether a Player-tagged collider is inside this area's trigger. In the editor, when the
 * object is selected, it draws the demon's move points as a fully connected graph.
 */
using UnityEngine;

[AddComponentMenu("Project/Spirit/Demon/Demon Area Collider Script")]
public class DemonColliderScript : MonoBehaviour
{
    public bool playerInCollider;
    public GameObject movePointList;

    private void OnTriggerEnter(Collider colli)
    {
        if (colli.gameObject.CompareTag("Player"))
        {
            playerInCollider = true;
        }
    }

    private void OnTriggerExit(Collider colli)
    {
        if (colli.gameObject.CompareTag("Player"))
        {
            playerInCollider = false;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        // Every ordered pair with i != j gets a line, so each link is drawn twice and n points
        // draw n*(n-1) lines.
        for (int i = 0; i < movePointList.transform.childCount; i++)
        {
            for (int j = 0; j < movePointList.transform.childCount; j++)
            {
                if (i != j)
                {
                    Gizmos.DrawLine(movePointList.transform.GetChild(i).position,
                        movePointList.transform.GetChild(j).position);
                }
            }
        }
    }
}
