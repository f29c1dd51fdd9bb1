/*
 * Holds the character's alternate puppet graphics and switches between them. Setup makes hidden
 * copies of the start look and of each look named by a ChangePlayerGFX zone in the scene, then
 * shows the start look. ChangeGFX hides the current copy, shows the requested one under the player
 * and exposes its animator and puppet control. Looks that Setup did not prepare must be added
 * through ForcePrepareGFX before they are requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryPlayerGFX : MonoBehaviour {

	public enum GFXID {
		None,
		Anger,
		Bargaining,
		Default,
		Denial,
		Depression,
		School,
		Wedding,
		Wheelchair,
		WifeBargaining,
		HospitalYoung,
		Menu,
		White
	}

	[Serializable]
	public class PlayerGFX {
		public GFXID id;
		public GameObject puppet;
	}

	public GFXID startAs = GFXID.Default;
	public List<PlayerGFX> playerGFX = new List<PlayerGFX>();

	private StoryPlayer player;
	private GameObject gfxCurrent;

	[HideInInspector]
	public GFXID currentID;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public Puppet2D_GlobalControl puppet;

	private Dictionary<GFXID, GameObject> gfxObjects = new Dictionary<GFXID, GameObject>();

	public void Setup(StoryPlayer inPlayer){
		player = inPlayer;

		PrepareGFXObjects(transform);

		ChangeGFX(startAs);
	}

	private void PrepareGFXObjects (Transform inParent) {
		// Old
		gfxObjects.Add(startAs, Instantiate(GetPlayerGFX(startAs).puppet));
		gfxObjects[startAs].SetActive(false);

		// New
		foreach(ChangePlayerGFX go in FindObjectsOfType<ChangePlayerGFX>()){
			// Several zones may name the same look, but only one copy is made for each.
			if(!gfxObjects.ContainsKey(go.changeTo)){
				gfxObjects.Add(go.changeTo, Instantiate(GetPlayerGFX(go.changeTo).puppet));
				gfxObjects[go.changeTo].transform.parent = inParent;
				gfxObjects[go.changeTo].transform.localPosition = Vector3.zero;
				gfxObjects[go.changeTo].SetActive(false);
			}
		}
	}

	public void ForcePrepareGFX(GFXID id){

		if(gfxObjects.ContainsKey(id)){
			return;
		}

		gfxObjects.Add(id, Instantiate(GetPlayerGFX(id).puppet));
		gfxObjects[id].transform.parent = transform;
		gfxObjects[id].transform.localPosition = Vector3.zero;
		gfxObjects[id].SetActive(false);
	}

	private PlayerGFX GetPlayerGFX (GFXID inID) {
		foreach(PlayerGFX g in playerGFX){
			if(g.id == inID){
				return g;
			}
		}
		// Null is returned when no entry has the requested id.
		return null;
	}

	private GameObject GetGFXObject (GFXID inID) {
		// A look that was never prepared makes the lookup throw.
		return gfxObjects[inID];
	}

	public void ChangeGFX (GFXID inGFXID) {

		// A change from Anger to White is ignored, so Anger stays on screen.
		if(currentID == inGFXID || (currentID == GFXID.Anger && inGFXID == GFXID.White)){
			return;
		}
		currentID = inGFXID;


		if(gfxCurrent != null){
			gfxCurrent.SetActive(false);
		}

		gfxCurrent = GetGFXObject(inGFXID);
		gfxCurrent.SetActive(true);
		gfxCurrent.transform.parent = player.transform;

		RaycastHit2D hit = Physics2D.Raycast(player.transform.position, -Vector2.up, 100f, player.layerMask);
        if(hit)
		{
			// The copy is set on the ground below the player, 0.03 units lower.
			gfxCurrent.transform.position = new Vector2(hit.point.x, hit.point.y - 0.03f);
		}

		animator = gfxCurrent.GetComponent<Animator>();
		puppet = gfxCurrent.GetComponent<Puppet2D_GlobalControl>();
	}
}
