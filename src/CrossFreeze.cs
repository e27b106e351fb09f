/*
 * Freezes the grid cell under the object and sends four wind particles outward. Start spawns the
 * star effect and plays a sound. It then creates WindParticle0 to WindParticle3, each driven by
 * FlyFreeze in the matching envdirect direction. Finally it freezes the cell and tweens this
 * object down to near-zero scale over one second. DoFreeze polls once per frame interval until all
 * four particles are gone, then schedules DestroyNow after a random delay of 0.1 to 1.1 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CrossFreeze : MonoBehaviour {
	public LayerBody currentlayer;
	public float timeStep=0.07f;
	public int fps=30;
	public string sndName;
	public Hashtable partHash;
	
	bool iDo=false;
	Vector2 vCR;
	GameObject effectPrefab;
	float dTime;

		
	public void Start () {
		
		// The poll interval comes from fps; fps=30 gives about 0.033 seconds between checks.
		dTime=1f/fps;
	
		vCR=currentlayer.GetCRObject(this.transform.localPosition);
		
		
		effectPrefab= (GameObject)Instantiate(GlSingleton.I().GetGO("StarWheel"));
		effectPrefab.transform.localScale=this.transform.lossyScale*2.5f;
		effectPrefab.transform.position=this.transform.position;
		var effPos=effectPrefab.transform.position;
		effPos.z=effectPrefab.transform.position.z-1.3f;
		effectPrefab.transform.position=effPos;
		
		
		var effGrower=(Grower)effectPrefab.AddComponent("Grower");
		effGrower.growtime=0.1f;
		var effFader=(Fader)effectPrefab.AddComponent("Fader");
		effFader.fadetime=0.3f;
		effFader.startalpha=0.5f;
		effFader.destroyInEnd=true;
		
		
		var selfPos=this.transform.position;
		selfPos.z=-1;
		this.transform.position=selfPos;
		
		var snd=GlSingleton.I().Get("SoundUtils") as SoundUtils;
		snd.PlaySound(this.gameObject,sndName);
		
		// Particles are stored under integer keys 0 to 3 so that DoFreeze can look each one up by
		// index.
		partHash= new Hashtable();
		for (int i=0; i<4; i++){
			var prt=(GameObject)Instantiate(GlSingleton.I().GetGO("WindParticle"+i));
			prt.transform.parent=this.transform.parent;
			prt.transform.localScale=prt.transform.localScale*currentlayer.elSize;
			prt.transform.localPosition=this.transform.localPosition;
			var prtPos=prt.transform.localPosition;
			prtPos.z=-1.5f;
			prt.transform.localPosition=prtPos;
			partHash.Add(i,prt);
			var awaanim= prt.AddComponent("FlyFreeze") as FlyFreeze;
			awaanim.currentlayer=currentlayer;
			awaanim.directionLaunch=currentlayer.envdirect[i];
			awaanim.Do();
		}
		StartCoroutine(DoFreeze());
		GlSingleton.I().GetGA().FreezeBlock(vCR);
		iTween.scaleTo(this.gameObject, new Hashtable{{"time", 1f}, {"scale", Vector3.one*0.01f}});
	}
	
	public IEnumerator DoFreeze() {
		
		
		var flag= 0f;
		var timestep= 0f;
		var stopFlag=true;
		GameObject g;
		while (true){
			flag=Time.time+dTime;
			stopFlag=true;
			for (var i=0; i<4;i++){
				// A destroyed GameObject compares as false in Unity, so stopFlag stays true only
				// once every particle has been destroyed.
				g=(GameObject)partHash[i];
				if (g) stopFlag=false;
			}
			if (stopFlag){
				Invoke("DestroyNow",0.1f+Random.value);
				yield break;
			}
			// Waits only for what is left of the interval after this check. If the interval has
			// already passed, it resumes on the next frame.
			timestep=flag-Time.time;
			if (timestep>0){
				yield return new WaitForSeconds(timestep);
			}else{
				yield return null;
			}
		}
	}
	
	public void DestroyNow(){
		iTween.stop(this.gameObject);
		Destroy(this.gameObject);
	}
}
