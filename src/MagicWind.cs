/*
 * Stops cursor following, shrinks the object over half a second and finds its cell on the "Pieces"
 * layer, then plays the enable sound. It spawns two wind particles on that cell as children of the
 * layer anchor. Each particle gets a FlyBee, which is told the layer and one launch direction and
 * then started. DoMagic only keeps game mode off for two seconds before giving destruction to the
 * MagicAction. Start also sets the object to z = -1 after half a second.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
public class MagicWind : MonoBehaviour
{
	public string enableSound = "MD12EnableSound";
	public MagicAction magicAction;
	private LayerPieces layerPieces;
	public int fps = 30;
	private float dTime;
	private Vector2 startvCR;
	
	
	//--------------------------------------------------------------------------

	public IEnumerator Start()
	{
		magicAction.followCursor = false;
		layerPieces = (LayerPieces) GlSingleton.I().GetGA().GetLayer("Pieces");
		
		iTween.scaleTo(this.gameObject, new Hashtable { {"time", 0.5f}, {"scale", new Vector3(0.05f, 0.05f, 0.05f)},
			{"transition", "linear"} });
		
		Vector3 vl = layerPieces.elAnchor.transform.InverseTransformPoint(this.gameObject.transform.position);
		startvCR = layerPieces.GetCRObject(vl);
		
		((SoundUtils)GlSingleton.I().Get("SoundUtils") ).PlaySound(null, enableSound);
		
		Vector3 vclp = layerPieces.elAnchor.transform.TransformPoint(layerPieces.GetXYObject(Vector3.zero, startvCR));
		
		GameObject go;
		FlyBee flyBee;
		
		// The step is 2, so dx is only 0 and 2: the prefabs WindParticle0 and WindParticle2 are
		// used, and each launches along envdirect[0] and envdirect[2].
		for(int dx = 0; dx < 3; dx+=2)
		{
			go = (GameObject) UnityEngine.Object.Instantiate(GlSingleton.I().GetGO("WindParticle" + dx));
	
			go.transform.parent = layerPieces.elAnchor.transform;
			// Scaling by elSize makes the particle match the layer's cell size.
			go.transform.localScale = go.transform.localScale * layerPieces.elSize;
			go.transform.localPosition = layerPieces.GetXYObject(Vector3.zero, startvCR);
		
			float d;
			Vector3 vlp = go.transform.localPosition;
			// This puts the particle at z = -1.5 in anchor space.
			vlp.z = d = 1.5f * -1;
			go.transform.localPosition = vlp;
			
			flyBee = (FlyBee) go.AddComponent("FlyBee");
			flyBee.currentlayer = layerPieces;
			flyBee.directionLaunch = layerPieces.envdirect[dx];
			// Do is called only after currentlayer and directionLaunch are set, so the launch uses
			// them.
			flyBee.Do();
		}
		
		dTime = 1.0f / fps;
		StartCoroutine(DoMagic());
		yield return new WaitForSeconds(0.5f);
		
		Vector3 vl1 = this.gameObject.transform.position;
		vl1.z = -1;
		this.gameObject.transform.position = vl1;
		
		yield break;
	}

	//--------------------------------------------------------------------------
		
	public IEnumerator DoMagic()
	{
		Msg.Call("GameModeOff");
		// No cells are changed here; the effect comes from the particles spawned in Start.
		yield return new WaitForSeconds(2.0f);
		DestroyNow();
		yield break;
	}
	
	//--------------------------------------------------------------------------
	
	public void DestroyNow()
	{
		Msg.Call("GameModeOn");
		magicAction.StartCoroutine(magicAction.DestroyDevice());
	}
	
	//--------------------------------------------------------------------------
	
	public void Main()
	{
	}
}
