/*
 * Handles clicks on hidden-object pieces. OnMouseDown casts a ray from the mouse and, if that
 * finds nothing, a second ray from the "Cursor2" object. FindObject scores the nearest visible,
 * unfound piece whose texture is opaque at the hit point. ShowHO tags the piece as found and looks
 * for its "_Left"/"_Right" twin. ShowWay reveals the twin by fading it in, and ShowStar sends a
 * star effect from each piece to the current crystal.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class HiddenObjectClick : MonoBehaviour {

	public GameObject star1;
	public GameObject star2;

	public void OnMouseDown() {
		Camera camera = (Camera)GlSingleton.I().Get("Camera");
		Vector3 mP = Input.mousePosition;
		
		GameObject cur = GameObject.Find("Cursor2");
		// Without a "Cursor2" object this stays the zero vector, so the fallback ray passes
		// through the bottom-left screen corner.
		var virtualCursorPosition = new Vector3();
		if (cur)
			virtualCursorPosition = camera.WorldToScreenPoint(cur.transform.position);
		
		if (!FindObject(camera.ScreenPointToRay(mP))) {
			FindObject(camera.ScreenPointToRay(virtualCursorPosition));	
		}
	}

	public bool FindObject(Ray ray) {
		RaycastHit[] hit = null;
		hit = Physics.RaycastAll (ray);
		System.Array.Sort(hit, (a, b) => a.distance.CompareTo(b.distance));

		for (var i = 0; i < hit.Length; i++) {
			
			// Hits are sorted by distance, so the nearest piece wins. Hidden and already found
			// pieces are skipped, so one click never scores the same piece twice.
			if (hit[i].transform.gameObject.renderer != null && (hit[i].transform.gameObject.renderer.enabled) && (hit[i].transform.gameObject.tag != "found"))	{
				
				// textureCoord is in UV space (0..1), so it is scaled to pixels; UV (0.25, 0.5) on
				// a 256x128 texture reads pixel (64, 64).
				Vector2 pixelUV  = hit[i].textureCoord;
				
				Renderer renderer = hit[i].collider.renderer;
				Texture2D texture = (Texture2D)renderer.material.mainTexture;
				pixelUV.x *= texture.width;
				pixelUV.y *= texture.height;
				Color col = texture.GetPixel((int)pixelUV.x,(int)pixelUV.y);
				// A fully transparent pixel means the click hit an empty part of the piece's quad,
				// so the loop moves on to the next, farther hit.
				if (col.a != 0) {
					ShowHO(hit[i].transform.gameObject);
					// The score coroutine runs on the object from GetHO rather than on this
					// component.
					GlSingleton.I().GetHO().StartCoroutine(GlSingleton.I().GetHO().ScoreCounter(100));
					return true;

				}
			}
		}
		return false;
	}

	public void ShowHO(GameObject go) {
		string nVis = go.name;
		string pairName = null;


		Component[] holeft = GlSingleton.I().GetHO().holeft;
		Component[] horight = GlSingleton.I().GetHO().horight;


		go.tag = "found";

		if (nVis.EndsWith("_Left")) {
			// Remove drops the five-character "_Left" suffix, so "Key_Left" gives "Key_Right"; the
			// "_Right" branch below drops six characters the same way.
			pairName = nVis.Remove(nVis.Length-5) + "_Right";
			for (var i = 1; i < GlSingleton.I().GetHO().horight.Length; ++i ) {
				if (horight[i].gameObject.name == pairName) {
					// An inactive twin is revealed and tagged found; an already active twin only
					// ends the search.
					if (!horight[i].gameObject.active) {
						horight[i].gameObject.tag = "found";
						ShowWay(go, (GameObject)horight[i].gameObject);
					}
					break;
				}						
			}
		}

		if (nVis.EndsWith("_Right")) {
			pairName = nVis.Remove(nVis.Length-6) + "_Left";
			for (var i = 1; i < GlSingleton.I().GetHO().holeft.Length; ++i ) {
				if (holeft[i].gameObject.name == pairName) {
					if (!holeft[i].gameObject.active) {
						holeft[i].gameObject.tag = "found";
						ShowWay(go, (GameObject)holeft[i].gameObject);					
					}
					break;
				}						
			}
		}

		// Runs after every find, paired or not, so the closing move starts as soon as CheckDone
		// reports true.
		if (GlSingleton.I().GetHO().CheckDone())
			GlSingleton.I().GetHO().StartCoroutine(GlSingleton.I().GetHO().StartMove());
	}

	/// <summary>
	/// Activates the target and sets its alpha to zero with QuickFade, then iTween fades it to full
	/// alpha over one second.
	/// </summary>
	public void ShowWay(GameObject from, GameObject to) {
		to.active = true;
		QuickFade(to, true);
		iTween.fadeTo(to, new Hash {
			{"time", 1},
			{"alpha", 1}
		});

		(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(this.gameObject, "CardInPlaceSound");

		StartCoroutine(ShowStar(from, star1));
		StartCoroutine(ShowStar(to, star2));

		GlSingleton.I().GetHO().ShowCrystal();
	}


	/// <summary>
	/// The "_Color" alpha is set to zero whatever the value of enable; only the renderer's enabled
	/// state follows the flag.
	/// </summary>
	public void QuickFade(GameObject go, bool enable) {
		Renderer renderer_ = go.renderer;
		var col = renderer_.material.GetColor("_Color");
		col.a = 0;
		renderer_.material.SetColor ("_Color",col);
		renderer_.enabled = enable;
	}

	/// <summary>
	/// The star spawns one unit lower in z than the piece and moves for two seconds to
	/// goCrystal[nCrystal]. Emission stops at 2.2 s, and the star is destroyed 0.3 s later so that
	/// its remaining particles can finish.
	/// </summary>
	public IEnumerator ShowStar(GameObject go, GameObject star) {
		var vS = go.transform.position;
		ParticleEmitter partEm = null;
		go.AddComponent(typeof(MagicParticles));

		vS[2] -= 1;

		star = Instantiate(Resources.Load("Effect/StarWay0_prefab"), vS, Quaternion.identity) as GameObject;
		vS = GlSingleton.I().GetHO().goCrystal[GlSingleton.I().GetHO().nCrystal].transform.position;
		vS[2] -= 1;
		iTween.moveTo(star, new Hash {
			{"time", 2},
			{"position",  vS}
		});

		yield return new WaitForSeconds(2.2f);
		partEm = (ParticleEmitter)star.GetComponent(typeof(ParticleEmitter));
		partEm.emit = false;
		yield return new WaitForSeconds(0.3f);
		Destroy(star);
	}
		
}
