/*
 * Sends a lightning sweep along one grid axis. Start converts its position to a grid cell, spawns
 * particle and lightning effects and plays a sound. DoExplode then explodes one cell per tick
 * until it passes the game area's width or height, and after that removes the effects and the
 * object.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class LineDestruct : MonoBehaviour {


	public int fps = 30;
	public LayerBody currentlayer;

	public Vector2 directionDestruct;
	

	private float sTime;
	private float dTime;
	/// <summary>
	/// OnEnable runs before Start, so DoExplode is already looping when Start runs; it only begins
	/// exploding cells once Start sets this flag.
	/// </summary>
	private bool iDo = false;

	private Vector2 checkVector;
	private GameObject effectPrefab;
	private GameObject effectPrefab2;
	private Vector2 startvCR;
	public string sndName;
	
	
	public void Start() {
		startvCR = currentlayer.GetCRObject(transform.localPosition);
		effectPrefab2 =  Instantiate(GlSingleton.I().GetGO("LightningParticle"), this.transform.position, this.transform.rotation) as GameObject;
		effectPrefab2.transform.parent = this.transform.parent;
		

		effectPrefab =  Instantiate(GlSingleton.I().GetGO("VerticalLightning")) as GameObject;
		effectPrefab.transform.parent = this.transform.parent;
		Fader fr = null;
		// The components are swapped, scaled by directionDestruct and swapped back. For start
		// (3,5) and direction (1,0): vC=(4,2), scaled (4,0), checkVector=(0,4). The first cell is
		// (1,5), and x then grows while y stays 5.
		var vC = new Vector2((float)(startvCR.y-1), (float)(startvCR.x-1)); 

		var scale = effectPrefab.transform.localScale;
		scale.x = currentlayer.elSize;
		effectPrefab.transform.localScale = scale;
		effectPrefab.transform.localPosition = this.transform.localPosition;
		// Places the lightning at world y 1.3 and local z -1.3.
		var a = 1.3f;
		var pos = effectPrefab.transform.position;
		pos.y = a;
		effectPrefab.transform.position = pos;
		var b = 1.3f* -1;
		var locPos = effectPrefab.transform.localPosition;
		locPos.z = b-0.0f;
		effectPrefab.transform.localPosition = locPos;

		fr = (Fader)effectPrefab.AddComponent("Fader");
		fr.fadetime = 1.5f;
		fr.startalpha = 1;
		fr.destroyInEnd = true;

		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, sndName);

		vC = Vector2.Scale(vC,directionDestruct);
		checkVector = new Vector2(vC.y, vC.x);
		iDo = true;
		var th = -1;
		var tr = this.transform.position;
		tr.z = th;
		this.transform.position = tr;
	}

	public void OnDisable() {
		Msg.RemoveListener("ForcedHide", new MsgDelegate(this.ForcedHide));
		StopCoroutine("DoExplode");
	}
	
	public void OnEnable() {
		Msg.AddListener("ForcedHide", new MsgDelegate(this.ForcedHide));		
		// At the default 30 fps each step lasts about 0.033 s.
		dTime = 1/(float)fps;		
		StartCoroutine("DoExplode");
	}

	public void ForcedHide() {        
		DestroyNow();
	}

	public IEnumerator DoExplode() {
		for(;;) {
			// The target end time of this tick; the wait below uses whatever time is left, or a
			// single frame if the tick ran over.
			sTime = Time.time + dTime;

			if (iDo) {
				// Checked against cell index checkVector+1, so cells from 1 to the width or height
				// are exploded before the sweep stops.
				if((checkVector.x + 1) > GlSingleton.I().GetInt("GameAreaWidth") || (checkVector.y + 1) > GlSingleton.I().GetInt("GameAreaHeight")) {
					iDo = false;
					yield return new WaitForSeconds(0.6f);
					Destroy(effectPrefab2);
					Invoke("DestroyNow", 1.4f);
				} else {
					var ddX = checkVector + new Vector2((float)(1), (float)(1));
					// The cell the sweep started from gets ExplodeBlock; every other cell gets
					// ExplodeElements.
					if (ddX != startvCR)
						GlSingleton.I().GetGA().ExplodeElements(ddX);
						else 
						GlSingleton.I().GetGA().ExplodeBlock(ddX);
				}
				
				checkVector = checkVector + Vector2.Scale(new Vector2((float)(1), (float)(1)),directionDestruct);
			}
			var itime = sTime - Time.time;
			if(itime > 0) {
				yield return new WaitForSeconds(itime);
			}
			else {
				yield return null;
			}
		}
		
	}

	/// <summary>
	/// Used by ForcedHide and by the delayed Invoke; it stops the loop and any iTween on the object
	/// before destroying it.
	/// </summary>
	public void DestroyNow() {
		StopCoroutine("DoExplode");
		iTween.stop(this.gameObject);
		Destroy(this.gameObject);

	}


}
