/*
 * Tints every renderer under the color object from its colour at first entry toward the set colour
 * as the tracked object crosses the zone.
 */
using System.Collections.Generic;
using UnityEngine;

public class FadeObjectColor : FadeBase {

	public Color color;
	public GameObject colorObject;
	
	List<Renderer> allRenderers = new List<Renderer>();
	Dictionary<Renderer, Color> orgColor = new Dictionary<Renderer, Color>();
	
	protected override void Start () {
		base.Start();
	}

	protected override void Setup () {
		foreach(Renderer r in colorObject.GetComponentsInChildren<Renderer>()){
			allRenderers.Add(r);
			// A renderer already in the dictionary would make Add throw, so this depends on
			// FadeBase running Setup only once.
			orgColor.Add(r, r.material.color);
		}
	}

	protected override void DoAction(float lerpFactor){
		foreach(Renderer r in allRenderers){
			r.material.color = Color.Lerp(orgColor[r], color, lerpFactor);
		}
	}
}
