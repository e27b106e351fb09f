/*
 * Breaks an object into particles. Start copies the texture region that the object's mesh UVs
 * cover and places a DisperseParticle1 instance over the object. It emits one particle per opaque
 * pixel, then destroys the object after proctime seconds. Each particle takes its pixel's colour
 * and lives for proctime seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Disperse : MonoBehaviour {
	
	
	public float proctime=5;
	/// <summary>
	/// Holds the two UV indices that bound the copied region. When left null, GetObjectTexture
	/// chooses them from the vertex count and keeps them for later calls.
	/// </summary>
	public int[] uvorder;
	public Texture2D objtexture;
	public Vector2[] texuv;
	GameObject disperseParticle;
	
	public IEnumerator Start () {
		
		disperseParticle= (GameObject)Instantiate(GlSingleton.I().GetGO("DisperseParticle1"));
		disperseParticle.transform.position=this.gameObject.transform.position;
		disperseParticle.transform.localScale=this.gameObject.transform.lossyScale;
		
		objtexture=GetObjectTexture(this.gameObject);
		EmitParticles(disperseParticle,objtexture,1);
		var selfPos=this.transform.position;
		selfPos.z=-1;
		this.transform.position=selfPos;
		yield return new WaitForSeconds(proctime);
		
		iTween.stop(this.gameObject);
		Destroy(this.gameObject);
	}
	
	public Texture2D GetObjectTexture(GameObject obj){
		
		Texture2D tex2d=obj.renderer.material.mainTexture as Texture2D;
		MeshFilter mFilter=obj.GetComponent("MeshFilter") as MeshFilter;
		var mesh=mFilter.sharedMesh;
		texuv=mesh.uv;
		float texwd=new float();
		float texhg=new float();
		Color[] pixs = null;
		// Meshes with more than four UVs use indices 0 and 3, with width measured from index 3 to
		// index 0; other meshes use 0 and 2. Example: UVs (0.25,0.5) and (0.75,1) on a 256-pixel
		// texture copy a 128×128 block starting at pixel (64,128).
		if (uvorder==null){
		if (texuv.Length>4){
			uvorder= new int[]{0, 3};
			texwd=Mathf.RoundToInt((texuv[uvorder[0]].x-texuv[uvorder[1]].x)*tex2d.width);
			texhg=Mathf.RoundToInt((texuv[uvorder[1]].y-texuv[uvorder[0]].y)*tex2d.height);
			pixs = tex2d.GetPixels((int)(texuv[uvorder[1]].x*tex2d.width), (int)(texuv[uvorder[0]].y*tex2d.height), (int)texwd, (int)texhg, 0);
		} else {
			uvorder= new int[]{0, 2};
			texwd=Mathf.RoundToInt((texuv[uvorder[1]].x-texuv[uvorder[0]].x)*tex2d.width);
			texhg=Mathf.RoundToInt((texuv[uvorder[1]].y-texuv[uvorder[0]].y)*tex2d.height);
			pixs = tex2d.GetPixels((int)(texuv[uvorder[0]].x*tex2d.width), (int)(texuv[uvorder[0]].y*tex2d.height), (int)texwd, (int)texhg, 0);
		}
		}else{
			texwd=Mathf.RoundToInt((texuv[uvorder[0]].x-texuv[uvorder[1]].x)*tex2d.width);
			texhg=Mathf.RoundToInt((texuv[uvorder[1]].y-texuv[uvorder[0]].y)*tex2d.height);
			pixs = tex2d.GetPixels((int)(texuv[uvorder[1]].x*tex2d.width), (int)(texuv[uvorder[0]].y*tex2d.height), (int)texwd, (int)texhg, 0);
		}
		var texture2d = new Texture2D((int)texwd, (int)texhg, TextureFormat.ARGB32, false);
		
		// The new texture is filled only when the pixel count matches its size. Otherwise the
		// error is logged and the unfilled texture is still returned.
		if (pixs.Length == texwd * texhg && pixs.Length!=0 )
		{
			texture2d.SetPixels(pixs, 0);
			texture2d.Apply(false);
		
		}
		else
		Debug.LogError("Error in copy texture: wd="+texwd+", hg="+texhg+", pixs.length="+pixs.Length);
		
		return texture2d;
		
	}
	
	public void EmitParticles(GameObject partSys, Texture2D tex, int texstep){
		if (tex){
			
			var wd=tex.width;
			var hg=tex.height;
			
			var ps= partSys.GetComponent("ParticleEmitter") as ParticleEmitter;
			var basevect=new Vector3();
			basevect=partSys.transform.position;
			// Gives the world size of one texture pixel. Particles are laid out from the emitter's
			// lower-left corner, found by subtracting half its scale from its centre.
			var wdpixsize=(partSys.transform.lossyScale.x)/wd;
			var hgpixsize=(partSys.transform.lossyScale.y)/hg;
		
			basevect.x-=partSys.transform.lossyScale.x*0.5f;
			basevect.y-=partSys.transform.lossyScale.y*0.5f;
			var partvect=new Vector3(0,0,basevect.z);
		
			// Particle size is one step of pixels as a fraction of the width, which reduces to
			// texstep/wd. For example, with wd=128 and texstep=1 each particle has size 1/128.
			var sizn=(wdpixsize)*(texstep)/partSys.transform.lossyScale.x;
		
		
			var color=new Color();
			for (var x=0;x<wd; x+=texstep)
			for (var y=0;y<hg; y+=texstep)
			{
				color= tex.GetPixel(x, y);
				// Fully transparent pixels emit nothing, so the particle cloud follows the visible
				// shape of the image.
				if (color.a>0)
				{
					partvect.x=basevect.x + x * wdpixsize; 
					partvect.y=basevect.y + y * hgpixsize; 
					ps.Emit(partvect ,
									new Vector2(0,Random.value*-1*0.5f),
									sizn, proctime, color);
				}
				
			}
			// Both emission counts are set to zero, so the emitter adds no particles of its own
			// beyond the ones emitted by hand above.
			ps.minEmission = 0; ps.maxEmission = 0; ps.emit = true;
		}
	}
	
}
