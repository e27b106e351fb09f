/*
 * On creation, sets the alpha of the object's renderers, and its children's if fadeinchild is set,
 * to startalpha, then fades them to endalpha with iTween over fadetime seconds. Afterwards it
 * either destroys the whole object after a short random delay or removes only itself. ShaderColor
 * maps each shader name to the colour property that Awake sets.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Fader : MonoBehaviour
{
	public bool fadeinchild = true;
	public float fadetime = 1.0f;
	public float startalpha = 1.0f;
	public float endalpha = 0.0f;
	public bool destroyInEnd = false;
	public float timeOutDestroy = 0.2f;
	
	Color scolor;
	Component[] rnds;
	string cname;
	
	string ShaderColor(string shname)
	{
		string colorname = string.Empty;
		
		switch (shname)
		{
			case "Diffuse": colorname = "_Color"; break;
			case "Transparent/Diffuse": colorname = "_Color"; break;
			case "Particles/Additive": colorname = "_TintColor"; break;
			// "_NotColor" marks shaders whose colour Awake leaves alone.
			case "Particles/Alpha Blended Premultiply": colorname = "_NotColor"; break;
			case "Particles/Alpha Blended": colorname = "_TintColor"; break;
			case "Particles/~Additive-Multiply": colorname = "_TintColor"; break;
			case "Reflective/Specular": colorname = "_Color"; break;
			case "Reflective/Diffuse": colorname = "_Color"; break;
			case "Simple/Reflective-VertexLit": colorname = "_Color"; break;
			case "Simple/BackTransp": colorname = "_Color"; break;
			case "Simple/BackTranspRotate": colorname = "_Color"; break;
			case "Simple/Mask": colorname = "_Color"; break;
			case "Simple/Level": colorname = "_Color"; break;
			case "Simple/Back": colorname = "_NotColor"; break;
		}
		
		// Unknown shaders log an error and return empty, which Awake also skips.
		if (colorname == string.Empty)
			Debug.LogError("Not found main color name for shader: " + shname);
		
		return colorname;
	}
	
	public void Awake()
	{
		if (fadeinchild)
			rnds = gameObject.GetComponentsInChildren(typeof(Renderer));
		else
			rnds = gameObject.GetComponents(typeof(Renderer));
	
		for (int i = 0; i < rnds.Length; i++)
		{
			if (rnds[i])
			{
				// Any fade tween already running on each renderer's object is stopped, so it does
				// not run alongside this one.
				iTween.stopType(rnds[i].gameObject, "fade");
				
				cname = ShaderColor((rnds[i] as Renderer).material.shader.name);
				
				if (cname != string.Empty && cname != "_NotColor")
				{
					scolor = (rnds[i] as Renderer).material.GetColor(cname);
					scolor.a = startalpha;
					(rnds[i] as Renderer).material.SetColor(cname, scolor);
				}
			}
		}
	}
	
	public IEnumerator Start()
	{
		Hashtable args = new Hashtable();
		args.Add("time", fadetime);
		args.Add("includeChildren", fadeinchild);
		args.Add("alpha", endalpha);
		iTween.fadeTo(gameObject, args);
		// Waits 0.1 s past the tween time so the fade has finished before anything is destroyed.
		yield return new WaitForSeconds(fadetime + 0.1f);
		if (destroyInEnd)
		{
			Vector3 pos = transform.position;
			pos.z = (-1);
			transform.position = pos;
			// Random.value adds 0 to 1 s, so with the default 0.2 the object is destroyed 0.2 to
			// 1.2 s after the fade.
			yield return new WaitForSeconds(timeOutDestroy + Random.value);
			iTween.stop(gameObject);
			Object.Destroy(gameObject);
		}
		else
		{
			// Without destroyInEnd only this component is removed, and the faded alpha stays.
			Object.Destroy(this);
		}
		
		yield break;
	}
	
	public virtual void Main()
	{
	}
}
