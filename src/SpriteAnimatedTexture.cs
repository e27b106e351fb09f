/// <summary>
/// Steps a sprite through a run of atlas cells over time. StartAnimation stores the grid, the first
/// cell and the timing. After that, Update recomputes the frame while iAnimate is set, and it
/// writes new UVs to the SpriteMesh only when the frame has changed.
/// </summary>
[System.Serializable]
public class SpriteAnimatedTexture : UnityEngine.MonoBehaviour
{
	public bool iAnimate;

	public int col;

	public int row;

	public int cell;

	public int totalcells = 1;

	public int fps = 10;

	public bool clamp;

	private int index;

	private int oldindex;

	private UnityEngine.Vector2[] texuv;

	private UnityEngine.Vector2 pixsize = new UnityEngine.Vector2(0.0f, 0.0f);

	public SpriteAnimatedTexture()
	{
		iAnimate = false;
		col = 1;
		row = 1;
	}

	public void Start()
	{
	}

	public void Update()
	{
		if (iAnimate) SetTextureAnimation();
	}

	public void StartAnimation(int _col, int _row, int _cell, int _totalcells, int _fps, bool _clamp)
	{
		col = _col;
		row = _row;
		cell = _cell;
		totalcells = _totalcells;
		fps = _fps;
		// -1 makes the first SetTextureAnimation call always apply UVs.
		oldindex = -1;
		clamp = _clamp;
		if (clamp) pixsize = new UnityEngine.Vector2(1.0f/(float)gameObject.renderer.material.mainTexture.width,1.0f/(float)gameObject.renderer.material.mainTexture.height);
		SetTextureAnimation();
		if (fps>0) iAnimate = true;
	}

	public void SetTextureAnimation()
	{
		// The frame is taken from global time, so animations with the same fps stay in step.
		// Example: fps 10, totalcells 4 and time 1.25 s give 12 % 4 = 0. totalcells must not be
		// zero.
		index = (int)(UnityEngine.Time.time * fps);
		index = index % totalcells;

		if (index != oldindex)
		{
			oldindex = index;
			texuv = Sprite.GetTexUV(pixsize, col, row, index+cell);
			SpriteMesh spritemsh = ((gameObject.GetComponent(typeof(SpriteMesh))) as SpriteMesh);
			if (spritemsh) spritemsh.MeshUV(texuv);
		}
	}

	public void Main()
	{
	}
}
