/*
 * Turns a particle system's emission on for OnEnter and off for OnExit, starting disabled from
 * Awake.
 */
using UnityEngine;

public class EnableParticleSystem : MindImageEffect {

	public ParticleSystem ps;
	public ParticleSystem.EmissionModule emission;

	void Awake ()
	{
		emission = ps.emission;
		emission.enabled = false;
	}

	public override void OnEnter() 
	{
		emission.enabled = true;
	}
	
	public override void OnExit() 
	{
		emission.enabled = false;
	}

}
