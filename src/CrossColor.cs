/*
 * Plays a cross-shaped colouring burst from the object's grid cell. Start turns the local position
 * into a cell through the layer, spawns a star effect that grows and fades, plays a sound, and
 * starts DoExplode. DoExplode colours cells outward along the cell's row and column, one step per
 * arm every timeStep. When all four arms have passed the layer edge, DestroyNow runs 1.5 seconds
 * later; it stops the object's iTween tweens and destroys it. A Shrinker set to a five-second
 * timeout is also attached.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CrossColor : MonoBehaviour {
	public LayerBody currentlayer;
	public float timeStep=0.07f;
	public int epicentreWeight=0;
	public string sndName;
	
	bool iDo=false;
	Vector2 vCR;
	GameObject effectPrefab;
	
	public void Start () {
		vCR=currentlayer.GetCRObject(this.transform.localPosition);
		
		
		effectPrefab= (GameObject)Instantiate(GlSingleton.I().GetGO("StarWheel"));
		effectPrefab.transform.parent=this.transform.parent;
		effectPrefab.transform.localScale=effectPrefab.transform.localScale*2.5f;
		effectPrefab.transform.localPosition=this.transform.localPosition;
		var effPos=effectPrefab.transform.localPosition;
		effPos.z=-1.3f;
		effectPrefab.transform.localPosition=effPos;
		
		
		var effGrower=(Grower)effectPrefab.AddComponent("Grower");
		effGrower.growtime=0.1f;
		var effFader=(Fader)effectPrefab.AddComponent("Fader");
		effFader.fadetime=0.3f;
		effFader.startalpha=0.5f;
		effFader.destroyInEnd=true;
		
		
		var snd=GlSingleton.I().Get("SoundUtils") as SoundUtils;
		snd.PlaySound(this.gameObject,sndName);
		
		
		iDo=true;
		StartCoroutine(DoExplode());
		var selfPos=this.transform.position;
		selfPos.z=-1;
		this.transform.position=selfPos;
		var shr=this.gameObject.AddComponent("Shrinker") as Shrinker;
		shr.timeOutDestroy=5;
	}
	
	public IEnumerator DoExplode() {
		// A weight of zero means none was set, so one random weight is taken and used for every
		// cell of this burst.
		if (epicentreWeight==0)
		epicentreWeight=GlSingleton.I().GetGA().GetRandomWeight();
		
		// There is one flag per arm (right, left, up, down), and the loop runs while any flag is
		// still 0. Example: with vCR=(3,2) and bodysize.x=5, the right arm colours x=4 and x=5,
		// then sets flags[0] on its third step because 6 > 5.
		var flags= new int[]{0, 0, 0, 0};
		var v=vCR+new Vector2(1,1);
		var v2=vCR+new Vector2(-1,-1);
		yield return new WaitForSeconds(timeStep);
		while (System.Array.IndexOf(flags,0)>=0){
			if (iDo){
				if (v.x <= currentlayer.bodysize.x){
					GlSingleton.I().GetGA().ColorElements(new Vector2(v.x,vCR.y),epicentreWeight);
					v.x++;
				} else flags[0]=1;
				
				// The lower bound is 1, so cell coordinates here start at 1 rather than 0.
				if (v2.x >=1){
					GlSingleton.I().GetGA().ColorElements(new Vector2(v2.x,vCR.y),epicentreWeight);
					v2.x--;
				} else flags[1]=1;
				
				if (v.y <= currentlayer.bodysize.y){
					GlSingleton.I().GetGA().ColorElements(new Vector2(vCR.x,v.y),epicentreWeight);
					v.y++;
				} else flags[2]=1;
				
				if (v2.y >=1){
					GlSingleton.I().GetGA().ColorElements(new Vector2(vCR.x,v2.y),epicentreWeight);
					v2.y--;
				} else flags[3]=1;
			}
			yield return new WaitForSeconds(timeStep);
		}
		Invoke("DestroyNow",1.5f);
	}
	
	public void DestroyNow(){
		iTween.stop(this.gameObject);
		Destroy(this.gameObject);
	}
	
}
