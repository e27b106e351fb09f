/*
 * Turns a textured mesh object into particles that fall and vanish below its base. Start clones
 * the "DisperseParticle3" object at the object's position plus the static correction, sizes it
 * from the mesh's world bounds and computes bottomLimit. It then fills pixels through GetPixels
 * and starts EmitParticles, moves the object to z = -2 and only stops its tweens. EmitParticles
 * emits the opaque pixels, then checks every 0.05 seconds until no particles remain. SavePixels
 * writes pixels out as a PNG.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DisperseIdol : MonoBehaviour
{
	public float proctime = 2.0f;

	public int width;
	public int height;
	
	/// <summary>
	/// Static, so one value sets the sampling step for every instance.
	/// </summary>
	public static int pixelStep = 1;
	public float bottomLimit;

	private Color[] pixels;
	/// <summary>
	/// Static offset added to every instance's particle position.
	/// </summary>
	public static Vector3 correction;
	
	private GameObject disperseParticle;

	public IEnumerator Start() {
		MeshFilter meshfltr = (MeshFilter)gameObject.GetComponent("MeshFilter");
		Mesh objmesh = meshfltr.mesh;
		Vector3 meshsz = objmesh.bounds.size;
		
		disperseParticle = (GameObject) Instantiate(GlSingleton.I().GetGO("DisperseParticle3"));
		disperseParticle.transform.position = gameObject.transform.position + correction;
		// Half the object's world height below the particle origin, minus 0.1, e.g. y = 0, scale 2
		// and extent 0.5 give -1.1.
		bottomLimit = disperseParticle.transform.position.y - gameObject.transform.lossyScale.y * meshfltr.mesh.bounds.extents.y - 0.1f;
		
		var calcsz = gameObject.transform.lossyScale.y * meshsz.y;
		var df = disperseParticle.transform.localScale;
		// The particle object's x takes the object's world height and, at 174, its y takes the
		// world width.
		df.x = calcsz;
		disperseParticle.transform.localScale = df;
		
		calcsz = gameObject.transform.lossyScale.x * meshsz.x;
		df = disperseParticle.transform.localScale;
		df.y = calcsz;
		disperseParticle.transform.localScale = df;

		GetPixels(gameObject);
		StartCoroutine(EmitParticles(disperseParticle, pixelStep));

		Vector3 tmp = transform.position;
		tmp.z = -2;
		transform.position = tmp;
		
		yield return new WaitForSeconds(proctime);
		iTween.stop(gameObject);
	}
	
	public void GetPixels(GameObject obj){
		Color[] tmppixels = null;
		Texture2D tex = (Texture2D)obj.renderer.material.mainTexture;
		MeshFilter meshfltr = (MeshFilter)obj.GetComponent("MeshFilter");
		Mesh sharedMesh = meshfltr.sharedMesh;

		// mx starts at 1 and keeps the smallest u and v; mn starts at 0 and keeps the largest.
		Vector2 mx = new Vector2(1,1);
		Vector2 mn = Vector2.zero;

		Vector2[] texuv = sharedMesh.uv;
		for (int i = 0; i < texuv.Length; i++) {
			for (int j = 0; j < 2; j++) {
				if (texuv[i][j] < mx[j])
				{
					mx[j] = texuv[i][j];
				}
				if (texuv[i][j] > mn[j])
				{
					mn[j] = texuv[i][j];
				}
			}
		}		
		
		// height counts texels along u and width counts them along v, e.g. u from 0.25 to 0.75 on
		// a 256-wide texture gives a height of 128.
		height = Mathf.RoundToInt((mn.x - mx.x)*tex.width);
		width  = Mathf.RoundToInt((mn.y - mx.y)*tex.height);
		tmppixels = tex.GetPixels((int)(mx.x*tex.width), (int)(mx.y*tex.height), height, width);

		pixels = new Color[tmppixels.Length];

		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				// tmppixels has rows of length height; texel (row i, column j) moves to row
				// height-1-j, column i, so rows of pixels have length width.
				pixels[(height-j-1)*width+i] = tmppixels[i*height+j];
			}
		}

	}
	
	public IEnumerator EmitParticles(GameObject partSys, int texstep){
		var pe = (ParticleEmitter) partSys.GetComponent("ParticleEmitter");
		var corner = partSys.transform.position;
		var tmpo = new Vector3();
		var dx = partSys.transform.lossyScale.x/width;
		var dy = partSys.transform.lossyScale.y/height;
		corner.x -= partSys.transform.lossyScale.x * 0.5f;
		corner.y -= partSys.transform.lossyScale.y * 0.5f;
		tmpo.z = corner.z;
		var ttee = dx*texstep/partSys.transform.lossyScale.x;
		for (int x = 0; x < height; x += texstep){
			for (int y = 0; y < width; y += texstep){
				// Only fully opaque pixels are emitted.
				if(pixels[x*width+y].a == 1){
					tmpo.x = corner.x + y*dx;
					tmpo.y = corner.y + x*dy;
					// Random sideways drift in [-0.5, 0.5] and a downward drift of up to 0.5.
					pe.Emit(tmpo, new Vector2(Random.Range(0.5f*(-1), 0.5f), Random.value*(-1)*0.5f), ttee, proctime, pixels[x*width+y]);
				}
			}
		}
		// Particles that fall below bottomLimit get zero energy, so the loop ends once all of them
		// have expired or dropped.
		while(pe.particles.Length > 0){
			yield return new WaitForSeconds(0.05f);
			Particle[] emitterParticles = pe.particles;
			for (int i = 0; i < emitterParticles.Length; i++){
				if(emitterParticles[i].position.y < bottomLimit) emitterParticles[i].energy = 0;
			}
			pe.particles = emitterParticles;
		}
		yield return null;
	}

	/*
	Save pixels as a PNG file next to the data folder.
	*/
	
	public void SavePixels(){
		var tmpTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
		tmpTex.SetPixels(pixels);
		tmpTex.Apply();
		byte[] bytes = tmpTex.EncodeToPNG();
		// Writes to the parent folder of Application.dataPath, named after the game object.
		System.IO.File.WriteAllBytes(Application.dataPath + "/../" + gameObject.name + ".png", bytes);
	}
}
