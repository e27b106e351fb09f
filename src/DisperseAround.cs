/*
 * Breaks a textured mesh object into a cloud of particles coloured from its own texture. Start
 * clones the object GlSingleton returns for "DisperseParticle2" and sizes the clone to the mesh's
 * world bounds. It copies a UV-bounded block of the main texture through GetObjectTexture and runs
 * EmitParticles alongside itself. It then moves the object to z = -2 and destroys it after
 * proctime seconds. EmitParticles places a particle on each sampled opaque texel, waits half of
 * proctime, then scatters every live particle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DisperseAround : MonoBehaviour
{
	/// <summary>
	/// Seconds until the object is destroyed; also each particle's lifetime, and half of it is the
	/// delay before the scatter.
	/// </summary>
	public float proctime = 2.0f;
	public bool changeColorInEnd = false;
	public Color changeColor = Color.white;
	/// <summary>
	/// Step in texels between sampled pixels, and the particle size in texel units; it must be at
	/// least 1 or the emit loops never advance.
	/// </summary>
	public int partsize = 1;
	/// <summary>
	/// Indices of the two mesh UVs that bound the copied block; when null, GetObjectTexture chooses
	/// them from the UV count.
	/// </summary>
	public int[] uvorder;
	
	public Texture2D objtexture;
	public Vector2[] texuv;
		
	private GameObject disperseParticle;

	public IEnumerator Start() {
		MeshFilter meshfltr = (MeshFilter)gameObject.GetComponent("MeshFilter");
		Mesh objmesh = meshfltr.mesh;
		Vector3 meshsz = objmesh.bounds.size;
		
		disperseParticle = (GameObject) Instantiate(GlSingleton.I().GetGO("DisperseParticle2"));
		disperseParticle.transform.position = gameObject.transform.position;
		disperseParticle.transform.rotation = gameObject.transform.rotation;
		// Vector3.Scale multiplies per component, so mesh bounds of 10x10 at lossyScale 0.5 give a
		// 5x5 particle grid over the object.
		disperseParticle.transform.localScale = Vector3.Scale(
			gameObject.transform.lossyScale,
			meshsz
		);

		objtexture = GetObjectTexture(gameObject);
		StartCoroutine(EmitParticles(disperseParticle, objtexture, partsize));

		Vector3 tmp = transform.position;
		tmp.z = -2;
		transform.position = tmp;
		
		// The scatter step in EmitParticles runs at half of proctime, before Destroy ends the
		// coroutines on this component.
		yield return new WaitForSeconds(proctime);
		iTween.stop(gameObject);
		Destroy(gameObject);
	}
	
	public Texture2D GetObjectTexture(GameObject obj) {
		Texture2D tex = (Texture2D)obj.renderer.material.mainTexture;
		MeshFilter meshfltr = (MeshFilter)obj.GetComponent("MeshFilter");
		Mesh sharedMesh = meshfltr.sharedMesh;

		texuv = sharedMesh.uv;
		int tmpwidth = 0;
		int tmpheight = 0;
		Color[] tmppixels = null;
// Sloppy way to get UV coords. Better manualy select two points of the object.
		if(uvorder == null) {
		// More than four UVs means corners 0 and 3; u0 - u3 gives the width and u3 the left edge,
		// e.g. u0 = 0.5 and u3 = 0.25 on a 256-wide texture copy 64 texels from x = 64.
		if(texuv.Length > 4) {
			uvorder = new int[]{0,3};
			tmpwidth = Mathf.RoundToInt((texuv[uvorder[0]].x - texuv[uvorder[1]].x) * tex.width);
			tmpheight = Mathf.RoundToInt((texuv[uvorder[1]].y - texuv[uvorder[0]].y) * tex.height);
			tmppixels = tex.GetPixels(
							(int)(texuv[uvorder[1]].x*tex.width),
							(int)(texuv[uvorder[0]].y*tex.height),
							tmpwidth,
							tmpheight
			);
		}else{
			// Otherwise corners 0 and 2 are used with vertex 0 as the origin, e.g. u0 = 0 and u2 =
			// 1 on a 128-wide texture copy all 128 columns.
			uvorder = new int[]{0,2};
			tmpwidth = Mathf.RoundToInt((texuv[uvorder[1]].x - texuv[uvorder[0]].x) * tex.width);
			tmpheight = Mathf.RoundToInt((texuv[uvorder[1]].y - texuv[uvorder[0]].y) * tex.height);
			tmppixels = tex.GetPixels(
							(int)(texuv[uvorder[0]].x*tex.width),
							(int)(texuv[uvorder[0]].y*tex.height),
							tmpwidth,
							tmpheight
			);
		}
		} else {
						// A preset uvorder follows the first branch: the first index gives the
						// right edge and bottom, the second the left edge and top.
						tmpwidth = Mathf.RoundToInt((texuv[uvorder[0]].x - texuv[uvorder[1]].x) * tex.width);
						tmpheight = Mathf.RoundToInt((texuv[uvorder[1]].y - texuv[uvorder[0]].y) * tex.height);
						tmppixels = tex.GetPixels(
										(int)(texuv[uvorder[1]].x*tex.width),
										(int)(texuv[uvorder[0]].y*tex.height),
										tmpwidth,
										tmpheight
						);
		}
// Sloppy way ended
		Texture2D copytex = new Texture2D(tmpwidth, tmpheight, TextureFormat.ARGB32, false);
		// Pixels are set only when the count matches width*height and is non-zero; on a mismatch
		// the error is logged and copytex is returned without pixels set.
		if(tmppixels.Length == tmpwidth*tmpheight){
// Attention! Don't try to copy more pixels than can get.. :(
		if(tmppixels.Length > 0) {
			copytex.SetPixels(tmppixels);
			copytex.Apply();
		}
		}else{
 			Debug.LogError("Error in copy texture: wd=" + tmpwidth + ", hg=" + tmpheight + ", pixs.length=" + tmppixels.Length);
		}
		return copytex;
	}
	
	public IEnumerator EmitParticles(GameObject partSys, Texture2D tex, int texstep){
		if(tex){
			int width = tex.width;
			int height = tex.height;
			var pe = (ParticleEmitter) partSys.GetComponent("ParticleEmitter");
			var corner = partSys.transform.position;
			var tmpo = new Vector3();
			var dx = partSys.transform.lossyScale.x/width;
			var dy = partSys.transform.lossyScale.y/height;
			// Shift from the particle object's centre to its minimum x/y corner, where texel (0,0)
			// is placed.
			corner.x -= partSys.transform.lossyScale.x * 0.5f;
			corner.y -= partSys.transform.lossyScale.y * 0.5f;
			tmpo.z = corner.z;
			// This reduces to texstep/width, e.g. a 64-wide texture with a step of 2 gives a size
			// of 0.03125.
			var ttee = dx*texstep/partSys.transform.lossyScale.x;
			Color tmpcol = new Color();
				for (int x = 0; x < width; x += texstep){
					for (int y = 0; y < height; y += texstep){
						tmpcol = tex.GetPixel(x,y);
						// Transparent texels produce no particle.
						if(tmpcol.a > 0){
							tmpo.x = corner.x + x*dx;
							tmpo.y = corner.y + y*dy;
							pe.Emit(tmpo, UnityEngine.Random.insideUnitCircle*0.005f, ttee, proctime, tmpcol);
						}
					}
				}
			// The particle array is read, changed and assigned back so that the new velocities
			// (radius up to 1.5) and the optional colour reach the emitter.
			yield return new WaitForSeconds(proctime*0.5f);
			Particle[] emitterParticles = pe.particles;
			for (int i = 0; i < emitterParticles.Length; i++){
				emitterParticles[i].velocity = UnityEngine.Random.insideUnitCircle*1.5f;
				if(changeColorInEnd) emitterParticles[i].color = changeColor;
  			}
			pe.particles = emitterParticles;
			pe.minEmission = 0.0f;
			pe.maxEmission = 0.0f;
			pe.emit = true;
		}
		yield return null;
	}
}
