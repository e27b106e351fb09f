/*
 * Gives an object a particle overlay. Start loads the effect prefab from Resources, fits it to
 * this object's pose and mesh, and switches its emission off. ParticlesEmit later turns emission
 * on or off on every legacy emitter under the effect.
 */
using UnityEngine;
	
	[System.Serializable]
	public class ButtonParticles:MonoBehaviour{
		public GameObject effect;
		public ButtonParticles() {
		}
		public void  Start (){
			effect = Instantiate(
								Resources.Load("Effect/MagicAppear18_prefab") as GameObject) as GameObject;//spawn effect
			//copy position, parent and etc
			effect.transform.rotation = gameObject.transform.rotation;
			// The effect has no parent yet, so its local position is a world position, and setting
			// the parent afterwards keeps that world pose.
			effect.transform.localPosition = gameObject.transform.position;
			effect.transform.localScale = gameObject.transform.lossyScale;
			effect.transform.parent = gameObject.transform;
			//copy mesh
			MeshFilter newmesh = effect.GetComponent("MeshFilter") as MeshFilter;
			MeshFilter localmesh = gameObject.GetComponent("MeshFilter") as MeshFilter;
			newmesh.mesh = localmesh.sharedMesh;
			//Position Z
			float z = newmesh.transform.position.z-1;
			Vector3 tpos = newmesh.transform.position;
				tpos.z = z;
			newmesh.transform.position = tpos;
			ParticlesEmit(false);
		}
		public void  ParticlesEmit ( bool  state  ){
			ParticlesEnable(effect, state);
		}
		public void  ParticlesEnable ( GameObject  obj , bool  state  ){
			Component[] comps = obj.GetComponentsInChildren(typeof(ParticleEmitter));
			for(int comp=0, toComp=comps.Length; comp<toComp; comp++){
				ParticleEmitter _comp = comps[comp] as ParticleEmitter;
				_comp.emit = state;
			}	
		}
	}
