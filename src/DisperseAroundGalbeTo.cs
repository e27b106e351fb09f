using UnityEngine;
using System.Collections;

[System.Serializable]
public class DisperseAroundGalbeTo : MonoBehaviour
{
    // This script will scan the siluette of the object it is attached to and spit out a particle for each non-transparent pixel
    // of the texture. Here, you will find a bunch of optimizations and helpful parameters to achieve pretty results

    // Time it takes for the particle system to do its thing
    public float proctime = 2f;

    // If, instead of going away, each particle will change color at the end.
    public bool changeColorInEnd = false;

    // The color we will use for the particles, in the case before.
    public Color changeColor = Color.white;

    // Optimization parameter. This, when increased, will reduce the number of particles spawned, making things more
    // performant, but showing less "resolution" on the image
    public int partsize = 1;

    // This allows you to change the order in which the program will search for the points on the XTexture to find a specific uv point.
    // Max 2 items on this array, use by copypasting something like
    // uvorder = new int[] {0, 3};
    // WARNING: Let this blank unless you know exactly what you are doing.
    // It is used to work around an issue with certain Models.
    public int[] uvorder;

    // Texture to be applied to emitter
    public Texture2D objtexture;

    // Texture Uv Map
    public Vector2[] texuv;
    
    // Particle system that will be spawned.
    private GameObject disperseParticle;
        
	public IEnumerator Start (){
		
		this.disperseParticle = (GameObject) Instantiate (GlSingleton.I().GetGO("DisperseParticle2"));
        this.disperseParticle.transform.position =  this.gameObject.transform.position;
		this.disperseParticle.transform.rotation = this.gameObject.transform.rotation;
		
		// The particle system is Stretched to fit the World scale (default is 1 unit)
		Vector3 aboxSz = (this.gameObject.GetComponent("MeshFilter") as MeshFilter).mesh.bounds.size;
		// The emitter's world size equals the mesh's world size, so particle positions can be laid
		// over the original image.
		disperseParticle.transform.localScale = Vector3.Scale(this.gameObject.transform.lossyScale, aboxSz);
		
		// Optimization nº 1: We must grab ALL texture info in the beginning, or else we will take HOURS to release our own soul
		this.objtexture = GetObjectTexture(this.gameObject);
		
		// Emission runs as its own coroutine so this method can hide the object and start the
		// removal timer at once.
		this.StartCoroutine_Auto(EmitParticles(this.disperseParticle,this.objtexture,this.partsize));
		
		// Moving the object to a fixed depth
		Vector3 xtpo = this.transform.position;
		xtpo.z = -1;
		this.transform.position = xtpo;
		
		// Not visible anymore.
		GlSingleton.I().SetAlpha(gameObject, 0);
		
		// Destroying the object after proctime stops EmitParticles too, since it runs on this
		// behaviour. Its two waits total 0.66*proctime, so it finishes first.
		yield return new WaitForSeconds (this.proctime);
		
		iTween.stop(this.gameObject);
		
		Destroy(this.gameObject);
    }
    
    public Texture2D GetObjectTexture(GameObject obj) {
        
        // Get Texture From Object
        Texture2D Txx = (Texture2D)obj.renderer.material.mainTexture;
        
        //  Get Points map from uv
        MeshFilter ami = obj.GetComponent("MeshFilter") as MeshFilter;
        Mesh sMesh = ami.sharedMesh;
        
        this.texuv = sMesh.uv;
        int tW;
        int tH;
        Color[] XTex;
        
        // Optimization nº 1 and 2.
        // Format get textures to be captured by proccess
        if (uvorder == null){
	        if (texuv.Length > 4){
	        	uvorder = new int[] {0, 3};
	        	// With more than four uv points, uv 0 is taken as the right/top corner and uv 3 as
	        	// the left/bottom one. So width is uv0.x minus uv3.x and the pixel block starts at
	        	// uv3.x. Example: uv0.x=0.75, uv3.x=0.25, width 256 gives tW=128 starting at
	        	// column 64.
	        	tW= Mathf.RoundToInt( (texuv[uvorder[0]].x - texuv[uvorder[1]].x)* Txx.width);
		        tH= Mathf.RoundToInt( (texuv[uvorder[1]].y - texuv[uvorder[0]].y)* Txx.height);
		        XTex = Txx.GetPixels(
		        	(int)(texuv[uvorder[1]].x*Txx.width),
		        	(int)(texuv[uvorder[0]].y*Txx.height),
		        	tW,
		        	tH
		        	);
	        	
	        }else{
	        	// With four or fewer points, uv 0 is taken as the lower-left corner and uv 2 as
	        	// the opposite one, so the subtraction order is reversed.
	        	uvorder = new int[] {0, 2};
		        tW= Mathf.RoundToInt( (texuv[uvorder[1]].x - texuv[uvorder[0]].x)* Txx.width);
		        tH= Mathf.RoundToInt( (texuv[uvorder[1]].y - texuv[uvorder[0]].y)* Txx.height);
		         XTex = Txx.GetPixels(
		        	(int)(texuv[uvorder[0]].x*Txx.width),
		        	(int)(texuv[uvorder[0]].y*Txx.height),
		        	tW,
		        	tH
		        	);
	        }
      	}else{
	        // A custom uvorder follows the same corner convention as the more-than-four case:
	        // element 0 right/top, element 1 left/bottom. A reversed pair gives negative sizes and
	        // the copy fails.
	        tW= Mathf.RoundToInt( (texuv[uvorder[0]].x - texuv[uvorder[1]].x)* Txx.width);
	        tH= Mathf.RoundToInt( (texuv[uvorder[1]].y - texuv[uvorder[0]].y)* Txx.height);
	        XTex = Txx.GetPixels(
	        	(int)(texuv[uvorder[1]].x*Txx.width),
	        	(int)(texuv[uvorder[0]].y*Txx.height),
	        	tW,
	        	tH
	        	);
        }

        
        // Transparent copy of original texture
        Texture2D outt = new Texture2D(tW, tH, TextureFormat.ARGB32, false);
        // Had a problem here, once, because the UVS says the texture has a specific size and sometimes
        // it just doesn't. Wuut? That's why
        if (XTex.Length == (tW*tH) && XTex.Length > 0){
        	outt.SetPixels(XTex);
        	outt.Apply(false);
        }else{
        	Debug.LogError ("Error in copy texture: wd=" + tW + ", hg=" + tH + ", pixs.length=" + XTex.Length);
        }
        // Return to sender
        return outt;
    }
    
    //Optimization nº3
    public IEnumerator EmitParticles(GameObject partSys, Texture2D tex, int texstep){
        
        if (tex){
            int wd = tex.width;
            int hg = tex.height;
            
            // Emitter of the spawned particle system
            ParticleEmitter pEm = partSys.GetComponent("ParticleEmitter") as ParticleEmitter;
            
            Particle[] ps;
            Vector3 rvec = new Vector3();
            
            float xmax;
            float ymax;
            float xini;
            float yini;
            float zini;
            
            // These are the settings that will get sliced
            xini = partSys.transform.position.x;
            yini = partSys.transform.position.y;
            zini = partSys.transform.position.z;
            xmax = partSys.transform.lossyScale.x/wd;
            // The y spacing uses scale.z, not scale.y, because the emitter's local scale was built
            // from the mesh bounds, whose depth axis maps to the image's vertical axis here.
            ymax = partSys.transform.lossyScale.z/hg;
            xini -= partSys.transform.lossyScale.x*0.5f;
            yini -= partSys.transform.lossyScale.z*0.5f;
            rvec.z = zini;
            // Start speed scales with the pixel step and the inverse texture width. Example:
            // wd=64, texstep=2 gives pvel = (scale.x/64)*2/scale.x = 2/64 = 0.03125, independent
            // of world scale.
            float pvel = xmax*texstep/partSys.transform.lossyScale.x;
            
            // Slice time, for each pixel
            Color mcol;
            // Only every texstep-th pixel in each direction is sampled. With partsize=2 there are
            // roughly a quarter as many particles.
            for (int i=0;i<wd;i+=texstep){
                for (int j=0;j<hg;j+=texstep){
                    mcol = tex.GetPixel(i, j);
                    // Fully transparent pixels spawn nothing, so only the silhouette is emitted.
                    if (mcol.a>0){
                        rvec.x = xini + i*xmax;
                        rvec.y = yini + j*ymax;
                        pEm.Emit(rvec, Random.insideUnitCircle*0.005f, pvel, proctime, mcol);
                    }
                }
            }
            yield return new WaitForSeconds(proctime*0.33f);
            
            // Make things more interesting
            ps = pEm.particles;
            for (int k=0;k<ps.Length;k++){
                ps[k].velocity = Random.insideUnitCircle * 0.5f;
                if (this.changeColorInEnd){
                    ps[k].color = this.changeColor;
                }
            }
            pEm.particles = ps;
            yield return new WaitForSeconds(proctime*0.33f);
            
            // Make things MORE interesting
            ps = pEm.particles;
            for (int k=0;k<ps.Length;k++){
                ps[k].velocity = Random.insideUnitCircle * 1f;
                if (this.changeColorInEnd){
                    ps[k].color = this.changeColor;
                }
            }
            pEm.particles = ps;
            
            // Off and about
            pEm.minEmission = 0;
            pEm.maxEmission = 0;
            
            pEm.emit = true;
        }
    }
}
