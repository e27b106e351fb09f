/*
 * Spawns the MagicAppear4 effect prefab as a child of this object and gives the effect's
 * MeshFilter this object's mesh. It then emits particles for one second, stops emitting, and a
 * second later destroys the effect and this component.
 */
using UnityEngine;
using System.Collections;

 //Загрузка эффектов появления частиц на сцене stories
 [System.Serializable]
 public class StoryPersParticles : MonoBehaviour
 {
 	public GameObject effect;
	 
 
 public void Start ()
 {
effect = Instantiate(Resources.Load("Effect/MagicAppear4_prefab") as GameObject) as GameObject;
effect.transform.rotation = gameObject.transform.rotation; //gameObject - Story Frame
effect.transform.localPosition = gameObject.transform.position;
effect.transform.localScale = gameObject.transform.lossyScale;
// These world values are set before parenting, and assigning the parent keeps them, so the effect
// starts exactly over this object.
effect.transform.parent = gameObject.transform;

//для mesh
MeshFilter meshFilterEf; //Particles
MeshFilter meshFilterObj; //Available Hero

meshFilterEf = effect.GetComponent ("MeshFilter") as MeshFilter;
meshFilterObj = gameObject.GetComponent ("MeshFilter") as MeshFilter;
meshFilterEf.mesh = meshFilterObj.sharedMesh;
Vector3 efpos = meshFilterEf.transform.position;
efpos.z -= 1.0f;
meshFilterEf.transform.position = efpos;

	
StartCoroutine(ParticlesEmit());
 }
 
 public IEnumerator ParticlesEmit ()
	{
    ParticlesEnable(effect, true); //включить частицы
	yield return new WaitForSeconds(1.0f);
	// Skips the cleanup if this object or the effect was destroyed during the wait.
	if (gameObject && effect)
	{
	ParticlesEnable(effect, false); //выключить частицы
    yield return new WaitForSeconds(1.0f);
	if (effect)
	Destroy(effect);
	if (gameObject)
	Destroy(this);
	} //if gameObject
	yield return null;
}//c Enumerator
 
 public void ParticlesEnable (GameObject obj, bool state)
{
Component[] pem;
pem = obj.GetComponentsInChildren(typeof(ParticleEmitter));
foreach(ParticleEmitter pe in pem)
pe.emit = state;
}
  
  
  public void Main(){}
 }
