/*
 * Runs a permanent Shatterizer effect whose radius changes as the player crosses the zone. Start
 * builds and runs the effect with a radius that matches the mode's starting end. Each frame the
 * effect's origin follows the shatter position, and DoAction lerps the radius between minRadius
 * and radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadeShatterizer : FadeBase {

	public List<GameObject> shatterObjects = new List<GameObject>();
	public Transform optionalShatterPosition;
	public float radius = 5f;
	public float minRadius;
	public float strength = 1f;
	public float alphaFalloff = 1f;

	private Shatterizer shatterizer;

	public void Restart () {
		// The current effect is finished and Start builds a fresh one.
		shatterizer.Update();
		shatterizer.Finish();
		Start();
	}

	protected override void Start () {
		base.Start();

		if(optionalShatterPosition == null){
			optionalShatterPosition = transform;
		}
		shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Permanent);
		shatterizer.strength = strength;
		if(mode == Mode.OneZero || mode == Mode.OneZeroOne){
			// Modes that start at one begin at the full radius; the others begin at minRadius.
			shatterizer.radius = radius;
		}else{
			shatterizer.radius = minRadius;
		}
		shatterizer.alphaFalloffFactor = alphaFalloff;
		shatterizer.origin = optionalShatterPosition.position;
		shatterizer.AddObjects(shatterObjects);
		shatterizer.Run();
		shatterizer.UpdateShatterParameters();
	}

	protected override void Setup () {
		// This only repeats the base setup of box edges and tracked object; the shatterizer itself
		// is left as it is.
		base.Start();
	}

	private void Update () {
		shatterizer.origin = optionalShatterPosition.position;
		shatterizer.UpdateShatterParameters();
	}

	protected override void DoAction (float lerpFactor) {
		shatterizer.radius = Mathf.Lerp(minRadius, radius, lerpFactor);
		shatterizer.UpdateShatterParameters();
	}
}
