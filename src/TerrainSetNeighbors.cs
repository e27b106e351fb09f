/*
 * Links this Terrain to up to four neighbouring terrains. This runs once at Start, again every
 * physics step while dinamic is set, and on demand from the context menu.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class TerrainSetNeighbors : MonoBehaviour
{
	public Terrain left;
	public Terrain top;
	public Terrain right;
	public Terrain bottom;
	public bool dinamic = false;
	private Terrain terr;

	public void Start()
	{
		terr = (Terrain) GetComponent(typeof(Terrain));
		SetNeoNeighbors();
	}

	public void FixedUpdate()
	{
		if (dinamic)
		{
			SetNeoNeighbors();
		}
	}

	[ContextMenu("SetNeoNeighbors")]
	public void SetNeoNeighbors()
	{
		terr.SetNeighbors(left, top, right, bottom);
	}

	public void Main()
	{
		new RequireComponent(typeof(Terrain));
	}
}
