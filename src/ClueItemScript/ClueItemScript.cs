/*
 * Shows a floating text object while the parent's ObservingInterface reports the object as
 * observed, and hides it after a quiet period. Awake subscribes Observing to that interface's
 * delegate. Each call restarts a fade-out coroutine, so the text stays up while calls keep
 * arriving and fades out time_Wait_After_Not_Observing seconds after the last one.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Project/Clue Item/Clue Item Script")]
public class ClueItemScript : MonoBehaviour {
	private IEnumerator fadeOutEnumerato;
	private int fadein = Animator.StringToHash("Fade In");
	private ObservingInterface observingInterface;

	[HeaderAttribute("Floating Text Data")]
	public GameObject floatingTextPrefab;
	private Animator floatingAnimator;

	public float time_Wait_After_Not_Observing;
	
	private void Awake()
	{
		observingInterface = GetComponentInParent<ObservingInterface>();
		// Inactive children are searched too, since the text object can be hidden when Awake runs.
		floatingAnimator = floatingTextPrefab.GetComponentInChildren<Animator>(true);
		observingInterface.observeDelegate += Observing;
	}
	
	public void Observing(){
		if(fadeOutEnumerato != null)
			StopCoroutine(fadeOutEnumerato);
		
		if(observingInterface.observed){
			floatingTextPrefab.SetActive(true);
			floatingAnimator.SetBool(fadein, true);
			
			fadeOutEnumerato = fadeOutEnumerator();
			StartCoroutine(fadeOutEnumerato);
		}
		else
			return;
	}

    private IEnumerator fadeOutEnumerator()
    {
        yield return new WaitForSeconds(time_Wait_After_Not_Observing);

        floatingAnimator.SetBool(fadein, false);
        // Gives the fade-out animation a quarter second before the object is deactivated.
        yield return new WaitForSeconds(0.25f);
        floatingTextPrefab.SetActive(false);

        fadeOutEnumerato = null;
    }
}
