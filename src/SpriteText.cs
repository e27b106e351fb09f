/// <summary>
/// Text twin of Sprite: a GameObject with a MeshFilter, a MeshRenderer without shadows and a
/// SpriteTextMesh that draws the text. With sharemesh, texts with the same object name draw one
/// mesh (the same rule as Sprite and SpriteMesh.shareMesh).
/// </summary>
[System.Serializable]
public class SpriteText : UnityEngine.GameObject
{
	public SpriteText(string sname, bool sharemesh)
	{
		gameObject.name = sname;
		gameObject.AddComponent(typeof(UnityEngine.MeshFilter));
		UnityEngine.MeshRenderer txtrnd = (UnityEngine.MeshRenderer)gameObject.AddComponent(typeof(UnityEngine.MeshRenderer));
		txtrnd.castShadows = false;
		txtrnd.receiveShadows = false;
		SpriteTextMesh textMesh = (SpriteTextMesh)gameObject.AddComponent("SpriteTextMesh");
		textMesh.shareMesh = sharemesh;
	}
}
