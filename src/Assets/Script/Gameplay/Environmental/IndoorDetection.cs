/*
 * Turns the roof dust effect on while a Player-tagged collider is inside this trigger and off when
 * it leaves, by setting ActivateRoofParticle on roofDustParticle's RoofDustParticleScript.
 */
using UnityEngine;

[AddComponentMenu("Project/Roof Dust Particle/In Door Detection")]
public class IndoorDetection : MonoBehaviour {


    public GameObject roofDustParticle;

	void OnTriggerEnter (Collider colli ) 
	{
		if(colli.gameObject.tag=="Player")
		{
			roofDustParticle.GetComponent<RoofDustParticleScript>().ActivateRoofParticle=true;
		}
	}	
	void OnTriggerExit(Collider colli) 
	{
		if(colli.gameObject.tag=="Player")
		{
			roofDustParticle.GetComponent<RoofDustParticleScript>().ActivateRoofParticle=false;
		}
	}
}
