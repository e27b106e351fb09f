/// <summary>
/// Builds a textured quad game object. Each constructor first works out its UVs, then calls
/// CreateSprite, which adds a shadowless MeshRenderer and a SpriteMesh, then has SpriteMesh build
/// the quad, and finally sets the scale, the material and an optional BoxCollider. The GetTexUV
/// overloads turn a grid of cells, counted left to right from the top row, into the four corner UVs
/// of one cell. When the material has a main texture, the cell can be inset by one texel per side.
/// SetMask later moves the second UV set to another cell of the grid kept in uvnMask.
/// </summary>
[System.Serializable]
public class Sprite : UnityEngine.GameObject
{
	private SpriteMesh spriteMesh;

	/// <summary>
	/// Full-texture UVs, in the same order as the quad's vertices: bottom-left, top-left,
	/// top-right, bottom-right.
	/// </summary>
	private UnityEngine.Vector2[] stdtexuv = new UnityEngine.Vector2[]{new UnityEngine.Vector2(0.0f, 0.0f), new UnityEngine.Vector2(0.0f, 1f), new UnityEngine.Vector2(1f, 1f), new UnityEngine.Vector2(1f, 0.0f)};

	/// <summary>
	/// One texel in UV units. It stays zero unless a constructor finds a main texture, and with
	/// zero the cells are not inset.
	/// </summary>
	private UnityEngine.Vector2 pixsize = new UnityEngine.Vector2(0.0f, 0.0f);

	public Sprite()
	{
		CreateSprite("Sprite", false);
		spriteMesh.CreateMesh(stdtexuv);
	}

	public Sprite(string sname, bool sharemesh)
	{
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(stdtexuv);
	}

	public Sprite(string sname, float width, float height, UnityEngine.Material mat, bool sharemesh)
	{
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(stdtexuv);
		SetScale(width, height);
		renderer.material = mat;
	}

	public Sprite(string sname, float width, float height, UnityEngine.Material mat, bool spritecollider, bool sharemesh)
	{
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(stdtexuv);
		SetScale(width, height);
		renderer.material = mat;
		if (spritecollider)
			gameObject.AddComponent(typeof(UnityEngine.BoxCollider));
	}

	private UnityEngine.Vector2[] texuv;

	public Sprite(string sname, float width, float height, UnityEngine.Material mat, int texX, int texY, int texN, bool sharemesh)
	{
		// Example: a 256 by 128 texture gives pixsize (1/256, 1/128).
		if (mat && mat.mainTexture) pixsize = new UnityEngine.Vector2(1.0f / (float)mat.mainTexture.width, 1.0f / (float)mat.mainTexture.height);
		texuv = GetTexUV(pixsize, texX, texY, texN);
		
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(texuv);
		SetScale(width, height);
		renderer.material = mat;
	}

	public Sprite(string sname, float width, float height, UnityEngine.Material mat, int texX, int texY, int texN, bool spritecollider, bool sharemesh)
	{
		if (mat && mat.mainTexture) pixsize = new UnityEngine.Vector2(1.0f / (float)mat.mainTexture.width, 1.0f / (float)mat.mainTexture.height);
		texuv = GetTexUV(pixsize, texX, texY, texN);
		
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(texuv);
		SetScale(width, height);
		renderer.material = mat;
		if (spritecollider)
			gameObject.AddComponent(typeof(UnityEngine.BoxCollider));
	}

	public Sprite(string sname, float width, float height, UnityEngine.Material mat, int texX, int texY, int texN, bool spritecollider, bool sharemesh, float centrx, float centry)
	{
		if (mat && mat.mainTexture) pixsize = new UnityEngine.Vector2(1.0f / (float)mat.mainTexture.width, 1.0f / (float)mat.mainTexture.height);
		texuv = GetTexUV(pixsize, texX, texY, texN);
			
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(texuv, centrx, centry);
		SetScale(width, height);
		renderer.material = mat;
		if (spritecollider)
			gameObject.AddComponent(typeof(UnityEngine.BoxCollider));
	}

	/// <summary>
	/// The (columns, rows, cell) grid of the second UV channel, kept so that SetMask can pick other
	/// cells of it.
	/// </summary>
	private UnityEngine.Vector3 uvnMask;

	private UnityEngine.Vector2[] texuv2;

	/// <summary>
	/// uvn1 picks the main cell as (columns, rows, index) with a texel inset. uvn2 picks the second
	/// channel's cell on its own grid with no inset. The vector components are truncated to int.
	/// </summary>
	public Sprite(string sname, UnityEngine.Vector3 scale, UnityEngine.Material mat, UnityEngine.Vector3 uvn1, UnityEngine.Vector3 uvn2, bool spritecollider, bool sharemesh)
	{
		if (mat && mat.mainTexture) pixsize = new UnityEngine.Vector2(1.0f / (float)mat.mainTexture.width, 1.0f / (float)mat.mainTexture.height);
		texuv = GetTexUV(pixsize, (int)uvn1.x, (int)uvn1.y, (int)uvn1.z);
		uvnMask = uvn2;
		texuv2 = GetTexUV((int)uvn2.x, (int)uvn2.y, (int)uvn2.z);
			
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(texuv, texuv2);
		SetScale(scale);
		renderer.material = mat;
		if (spritecollider)
			gameObject.AddComponent(typeof(UnityEngine.BoxCollider));
	}

	/// <summary>
	/// Here the main cell is a sub-cell: uvn0 picks a cell of the outer grid, and uvn1 picks a cell
	/// of a grid laid inside that cell.
	/// </summary>
	public Sprite(string sname, UnityEngine.Vector3 scale, UnityEngine.Material mat, UnityEngine.Vector3 uvn0, UnityEngine.Vector3 uvn1, UnityEngine.Vector3 uvn2, bool spritecollider, bool sharemesh)
	{
		if (mat && mat.mainTexture) pixsize = new UnityEngine.Vector2(1.0f / (float)mat.mainTexture.width, 1.0f / (float)mat.mainTexture.height);
		texuv = GetTexUV(pixsize, uvn0, uvn1);
		uvnMask = uvn2;
		texuv2 = GetTexUV((int)uvn2.x, (int)uvn2.y, (int)uvn2.z);
			
		CreateSprite(sname, sharemesh);
		spriteMesh.CreateMesh(texuv, texuv2);
		SetScale(scale);
		renderer.material = mat;
		if (spritecollider)
			gameObject.AddComponent(typeof(UnityEngine.BoxCollider));
	}

	/// <summary>
	/// The mesh is one unit square, so the local scale is the sprite's size. The z scale is kept.
	/// </summary>
	public void SetScale(float width, float height)
	{
		UnityEngine.Vector3 localscale = transform.localScale;
		localscale.x = width;
		localscale.y = height;
		transform.localScale = localscale;
	}

	public void SetScale(UnityEngine.Vector3 scale)
	{
		transform.localScale = scale;
	}

	/// <summary>
	/// Must run before any CreateMesh call, because it supplies spriteMesh and sets the shareMesh
	/// flag that CreateMesh reads.
	/// </summary>
	public void CreateSprite(string sname, bool sharemesh)
	{
		gameObject.name = sname;
		UnityEngine.MeshRenderer sprrnd = (UnityEngine.MeshRenderer)gameObject.AddComponent(typeof(UnityEngine.MeshRenderer));
		sprrnd.castShadows = false;
		sprrnd.receiveShadows = false;
		spriteMesh = (SpriteMesh)gameObject.AddComponent("SpriteMesh");
		spriteMesh.shareMesh = sharemesh;
	}

	/// <summary>
	/// n is a boxed int cell index. If uvnMask was never set, its zero column count makes the
	/// modulo in GetTexUV throw.
	/// </summary>
	public void SetMask(object n)
	{
		spriteMesh.MeshUV2(GetTexUV((int)uvnMask.x, (int)uvnMask.y, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(n)));
	}

	/// <summary>
	/// Example with zero pixsize: uvn0 (2,2,3) selects outer column 1, row 1 of 0.5-sized cells;
	/// uvn1 (2,2,1) selects inner column 1, row 0 of 0.25-sized cells. The result is u from 0.75 to
	/// 1 and v from 0.25 to 0.5.
	/// </summary>
	public UnityEngine.Vector2[] GetTexUV(UnityEngine.Vector2 _pixsize, UnityEngine.Vector3 uvn0, UnityEngine.Vector3 uvn1)
	{
		UnityEngine.Vector2 sprite_size = new UnityEngine.Vector2((float)(1.0 / uvn0.x), (float)(1.0 / uvn0.y));
		int sprite0X = (int)(uvn0.z % uvn0.x);
		int sprite0Y = (int)(uvn0.z / uvn0.x);

		UnityEngine.Vector2 sprite1_size = new UnityEngine.Vector2((float)(sprite_size.x / uvn1.x), (float)(sprite_size.y / uvn1.y));
		int sprite1X = (int)(uvn1.z % uvn1.x);
		int sprite1Y = (int)(uvn1.z / uvn1.x);

		float ux1 = sprite0X * sprite_size.x + sprite1X * sprite1_size.x;
		float ux2 = ux1 + sprite1_size.x - _pixsize.x*2.0f;
		float uy2 = 1.0f - sprite0Y * sprite_size.y - sprite1Y * sprite1_size.y - _pixsize.y*2.0f;
		float uy1 = uy2 - sprite1_size.y + _pixsize.y*2.0f;

		UnityEngine.Vector2[] texuv = {new UnityEngine.Vector2(ux1, uy1),//0
										new UnityEngine.Vector2(ux1, uy2),//1
										new UnityEngine.Vector2(ux2, uy2),//2
										new UnityEngine.Vector2(ux2, uy1)};//3
		
		return texuv;
	}

	/// <summary>
	/// column = texN % texX and row = texN / texX. v is measured upward, so row 0 lies nearest v =
	/// 1. Example: texX 4, texY 2, texN 5 gives u from 0.25 to 0.5 and v from 0 to 0.5, and a
	/// nonzero _pixsize moves each edge in by one texel.
	/// </summary>
	public static UnityEngine.Vector2[] GetTexUV(UnityEngine.Vector2 _pixsize, int texX, int texY, int texN)
	{
		UnityEngine.Vector2 sprite_size = new UnityEngine.Vector2((float)(1.0 / texX), (float)(1.0 / texY));
		int texcolumn = texN % texX;
		int texrow = texN / texX;

		float ux1 = texcolumn * sprite_size.x + _pixsize.x;
		float ux2 = ux1 + sprite_size.x - _pixsize.x*2.0f;
		float uy2 = 1.0f - texrow * sprite_size.y - _pixsize.y;
		float uy1 = uy2 - sprite_size.y + _pixsize.y*2.0f;

		UnityEngine.Vector2[] texuv = {new UnityEngine.Vector2(ux1, uy1),//0
										new UnityEngine.Vector2(ux1, uy2),//1
										new UnityEngine.Vector2(ux2, uy2),//2
										new UnityEngine.Vector2(ux2, uy1)};//3
		
		return texuv;
	}

	public static UnityEngine.Vector2[] GetTexUV(int texX, int texY, int texN)
	{
		UnityEngine.Vector2 sprite_size = new UnityEngine.Vector2((float)(1.0 / texX), (float)(1.0 / texY));
		int texcolumn = texN % texX;
		int texrow = texN / texX;

		float ux1 = texcolumn * sprite_size.x;
		float ux2 = ux1 + sprite_size.x;
		float uy2 = 1.0f - texrow * sprite_size.y;
		float uy1 = uy2 - sprite_size.y;

		UnityEngine.Vector2[] texuv = {new UnityEngine.Vector2(ux1, uy1),//0
										new UnityEngine.Vector2(ux1, uy2),//1
										new UnityEngine.Vector2(ux2, uy2),//2
										new UnityEngine.Vector2(ux2, uy1)};//3
		
		return texuv;
	}

	/// <summary>
	/// Destroys the mesh through OnDisable unless it is shared.
	/// </summary>
	public void Free()
	{
		spriteMesh.OnDisable();
	}

	public void Main()
	{
	}
}
