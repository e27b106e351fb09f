/*
 * Builds a line grid under this object on Start. Each column is a vertical LineRenderer child and
 * each row a horizontal one. GetGA().GetXGrid/GetYGrid place each line, and the GridStep,
 * GameAreaWidth and GameAreaHeight values from GlSingleton set their lengths and counts.
 */
using UnityEngine;

[System.Serializable]
public class DrawGrid : MonoBehaviour
{
	public void DrawColumn(int index, float linewidth)
	{
		var gi = GlSingleton.I();

		var line = new GameObject("Dot_X_" + index);
		line.transform.parent = this.transform;
		line.transform.localScale =  Vector3.one;
		// Parenting keeps the world position, so the local z and y are zeroed here before GetXGrid
		// turns the resulting position and the index into the column's place.
		var pos = line.transform.localPosition;
		pos.z = 0;
		line.transform.localPosition = pos;
		pos.y = 0;
		line.transform.localPosition = pos;

		pos = line.transform.localPosition;
		line.transform.localPosition = gi.GetGA().GetXGrid(pos, index);

		LineRenderer lr;
		lr = line.AddComponent("LineRenderer") as LineRenderer;
		lr.material = (Material)gi.Get("whiteMaterial");
		// Local space makes the two end points below relative to the line's own transform, so the
		// grid follows this object.
		lr.useWorldSpace = false;
		lr.SetWidth(linewidth,linewidth);
		lr.SetPosition(0, Vector3.zero);
		// The line runs up from its origin GridStep × GameAreaHeight local units, e.g. step 0.1
		// and height 20 give a 2-unit line.
		lr.SetPosition(1, Vector3.up * gi.GetFloat("GridStep") * gi.GetInt("GameAreaHeight"));
	}

	public void DrawRow(int index, float linewidth)
	{
		var gi = GlSingleton.I();

		var line = new GameObject("Dot_Y_" + index);
		line.transform.parent = this.transform;
		line.transform.localScale =  Vector3.one;
		var pos = line.transform.localPosition;
		pos.z = 0;
		line.transform.localPosition = pos;
		pos.x = 0;
		line.transform.localPosition = pos;

		pos = line.transform.localPosition;
		line.transform.localPosition = gi.GetGA().GetYGrid(pos, index);

		LineRenderer lr;
		lr = line.AddComponent("LineRenderer") as LineRenderer;
		lr.material = (Material)gi.Get("whiteMaterial");
		lr.useWorldSpace = false;
		lr.SetWidth(linewidth,linewidth);
		lr.SetPosition(0, Vector3.zero);
		lr.SetPosition(1, Vector3.right * gi.GetFloat("GridStep") * gi.GetInt("GameAreaWidth") );
	}

	public void Start ()
	{
		var gi = GlSingleton.I();

		// Indices run 1 to width+1 inclusive, so a width of 10 draws 11 column lines around 10
		// cells; the row loop does the same with the height.
		for (var x = 1; x <= (gi.GetInt("GameAreaWidth") + 1); x++)
		{
			this.DrawColumn(x, 0.01f);
		}

		for (var y = 1; y <= (gi.GetInt("GameAreaHeight") + 1); y++)
		{
			this.DrawRow(y, 0.01f);
		}
	}


	public void Main () {}
}
