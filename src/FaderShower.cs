/*
 * Changes the alpha of a GameObject's renderer colours, and optionally its children's, by first
 * writing a start alpha straight into each material's colour property and then handing the change
 * to iTween.fadeTo. The overloads pass defaults down to three workers. Where not given, the start
 * alpha is 1 for fades and 0 for shows, the end alpha is 0 or 1, the time is 1 second, children
 * are included and nothing is destroyed. FadeShow tweens, QuickFadeShow sets the end alpha at
 * once, and ActFadeShow also switches the object's active state. The fields rnds, cname and scolor
 * are scratch state that every worker overwrites. With destroyInEnd set, each worker moves the
 * object to z = -1, waits a random extra delay, stops its tweens and destroys it.
 */
using UnityEngine;
using System.Collections;
using System;

// Альфа обьекта
[Serializable]
public class FaderShower : MonoBehaviour
{
	private UnityEngine.Color scolor;
	private string cname;
	Component[] rnds;
	/// <summary>
	/// Base delay before destroying. Random.value adds 0 to 1 second, so destruction comes 0.2 to
	/// 1.2 seconds after the z shift.
	/// </summary>
	float timeOutDestroy = 0.2f;

	
	public void Main ()
	{}
	
	
	
	#region FADE
	
	// Прозрачность
	public System.Collections.IEnumerator Fade(GameObject go)
	{
			// Start alpha 1, and the overloads below set end alpha 0 and time 1 second.
			yield return StartCoroutine(Fade(go, 1));			
	}
	
	
	// Исходная прозрачность
	public System.Collections.IEnumerator Fade(GameObject go, float startalpha)
	{
			yield return StartCoroutine(Fade(go, startalpha, 1));			
	}
	
	// Время исчезания
	public System.Collections.IEnumerator Fade(GameObject go, float startalpha, float fadetime)
	{
			yield return StartCoroutine(FadeShow(go, startalpha, 0, fadetime));
	}
	
	#endregion
	
	
	
	
	#region SHOW
	
	// Прозрачность
	public System.Collections.IEnumerator Show(GameObject go)
	{
			// The next overloads make this a 0 to 1 fade over 1 second.
			yield return StartCoroutine(Show(go,1));			
	}
	
	
	// Конечная прозрачность
	public System.Collections.IEnumerator Show(GameObject go, float endalpha)
	{
			yield return StartCoroutine(Show(go, endalpha, 1));
	}
	
	// Время исчезания
	public System.Collections.IEnumerator Show(GameObject go, float endalpha, float fadetime)
	{
			yield return StartCoroutine(FadeShow(go, 0, endalpha, fadetime));
	}
	
	#endregion
	
	
	
	
	#region FADE SHOW
	
	// Прозрачность
	public System.Collections.IEnumerator FadeShow(GameObject go, float startalpha, float endalpha)
	{
			yield return StartCoroutine(FadeShow(go, startalpha, endalpha, 1));			
	}
	
	
	// Время исчезания
	public System.Collections.IEnumerator FadeShow(GameObject go, float startalpha, float endalpha, float fadetime)
	{
		yield return StartCoroutine(FadeShow(go, startalpha, endalpha, fadetime, true, false));
	}
	
	/// <summary>
	/// Each renderer's running "fade" tweens are stopped and its alpha is reset before the new
	/// tween starts, so an older fade cannot fight this one and the tween begins from a known
	/// value.
	/// </summary>
	public System.Collections.IEnumerator FadeShow(GameObject go, float startalpha, float endalpha, float fadetime, bool fadeInChild, bool destroyInEnd)
	{
				// The children variant also returns go's own renderers. Without includeInactive it
				// skips renderers on inactive objects.
				if (fadeInChild) rnds = go.GetComponentsInChildren(typeof(Renderer));else
								rnds = go.GetComponents(typeof(Renderer));
				
				
				// The Unity bool check skips renderers already destroyed.
				foreach (Renderer pr in rnds)
					if (pr)
					{
						iTween.stopType (pr.gameObject, "fade");
						// An empty name means an unrecognised shader, which ShaderColor has
						// already logged. "_NotColor" marks shaders whose colour is left alone.
						// Both are skipped here, although fadeTo below may still touch them.
						cname = ShaderColor(pr.material.shader.name);
							if (cname!=string.Empty && cname!="_NotColor" )
							{
							// Reading .material gives this renderer its own material instance, so
							// other objects sharing the material keep their alpha.
							scolor = pr.material.GetColor(cname);
							scolor.a = startalpha;
							pr.material.SetColor(cname,scolor);
							}
					}
				
				
				iTween.fadeTo(go, new Hashtable{
				           	{"time",fadetime},		
							{"includeChildren",fadeInChild},	
				           	{"alpha",endalpha}
				           	});
			
				// The wait runs 0.1 seconds longer than the tween, for example 1.1 seconds for a
				// 1-second fade, so the end alpha is reached before any destroy.
				yield return new WaitForSeconds(fadetime+ .1f);
				
				
				if (destroyInEnd)
				{
				int zz;
				Vector3 becomeVar1;
				becomeVar1 = go.transform.position;
				// Only z changes, to -1. The x and y values are kept.
				becomeVar1.z = zz = -1;
				go.transform.position = becomeVar1;
				
				yield return new WaitForSeconds(timeOutDestroy+UnityEngine.Random.value);
				
				
				// The check covers go being destroyed elsewhere during the wait. Destroy is still
				// called either way.
				if (go) iTween.stop(go);
				
				GameObject.Destroy(go);
				}
	}
	
	
	
	#endregion
	
	#region QUICKFADE
	
	public void QuickFade(GameObject go)
	{
		// Sets alpha 0 on all renderers immediately, with no tween.
		QuickFadeShow(go, 0);
	}
	
	#endregion
	
	#region QUICKSHOW
	
	public void QuickShow(GameObject go)
	{
		QuickFadeShow(go, 1);
	}
	
	#endregion
	
	#region QUICKFADESHOW
	
	public void QuickFadeShow(GameObject go, float endalpha)
	{
		// StartCoroutine runs the body synchronously up to its first yield. With destroyInEnd
		// false there is no yield, so the alpha is fully applied before this call returns.
		StartCoroutine(QuickFadeShow(go, endalpha, true, false));	
	}
	
	/// <summary>
	/// This is the same renderer pass as FadeShow, but it writes endalpha directly and never calls
	/// fadeTo.
	/// </summary>
	public System.Collections.IEnumerator QuickFadeShow(GameObject go, float endalpha, bool fadeInChild, bool destroyInEnd)
	{
				if (fadeInChild) rnds = go.GetComponentsInChildren(typeof(Renderer));else
								rnds = go.GetComponents(typeof(Renderer));
				
				
				foreach (Renderer pr in rnds)
				if (pr)
				{
									iTween.stopType(pr.gameObject, "fade");
									cname = ShaderColor(pr.material.shader.name);
										if (cname!=string.Empty && cname!="_NotColor")
										{
										scolor = pr.material.GetColor(cname);
										scolor.a = endalpha;
										pr.material.SetColor(cname,scolor);
										}									
				}
				
				
				if (destroyInEnd)
				{
				int zz;
				Vector3 becomeVar1;
				becomeVar1 = go.transform.position;
				becomeVar1.z = zz = -1;
				go.transform.position = becomeVar1;
				
				yield return new WaitForSeconds(timeOutDestroy+UnityEngine.Random.value);
				
				
				if (go) iTween.stop(go);
				
				GameObject.Destroy(go);
				}
	}
	
	#endregion
	
	#region FADE ACTION
	
	// Прозрачность
	public System.Collections.IEnumerator ActFade(GameObject go)
	{
			// Uses the same defaults as Fade, but routes to ActFadeShow, which also handles the
			// active state.
			yield return StartCoroutine(ActFade(go, 1));			
	}
	
	
	// Исходная прозрачность
	public System.Collections.IEnumerator ActFade(GameObject go, float startalpha)
	{
			yield return StartCoroutine(ActFade(go, startalpha, 1));			
	}
	
	// Время исчезания
	public System.Collections.IEnumerator ActFade(GameObject go, float startalpha, float fadetime)
	{
			yield return StartCoroutine(ActFadeShow(go, startalpha, 0, fadetime)); 
	}
	
	#endregion
	
	#region SHOW ACTION
	
	// Прозрачность
	public System.Collections.IEnumerator ActShow(GameObject go)
	{
			yield return StartCoroutine(ActShow(go,1));			
	}
	
	
	// Конечная прозрачность
	public System.Collections.IEnumerator ActShow(GameObject go, float endalpha)
	{
			yield return StartCoroutine(ActShow(go, endalpha, 1));
	}
	
	// Время исчезания
	public System.Collections.IEnumerator ActShow(GameObject go, float endalpha, float fadetime)
	{
			yield return StartCoroutine(ActFadeShow(go, 0, endalpha, fadetime)); 
	}
	
	#endregion
	
	
	
	#region FADE SHOW ACTION
	
	
	// Прозрачность
	public System.Collections.IEnumerator ActFadeShow(GameObject go, float startalpha, float endalpha)
	{
			yield return StartCoroutine(ActFadeShow(go, startalpha, endalpha, 1));			
	}
	
	
	// Время исчезания
	public System.Collections.IEnumerator ActFadeShow(GameObject go, float startalpha, float endalpha, float fadetime)
	{
		yield return StartCoroutine(ActFadeShow(go, startalpha, endalpha, fadetime, true, false));	
	}
	
	
	
	/// <summary>
	/// It adds active-state handling to FadeShow. An inactive object is switched on just long
	/// enough to collect its renderers, and whether it ends visible depends on the direction of the
	/// fade.
	/// </summary>
	public System.Collections.IEnumerator ActFadeShow(GameObject go, float startalpha, float endalpha, float fadetime, bool fadeInChild, bool destroyInEnd)
	{
				// неактивный объект временно включаем в стороне, чтобы собрать рендереры
				bool wasActivated = false;
				if (!go.active)
				{
					float posx = go.transform.position.x+50;
					Vector3 positionu = go.transform.position;
					positionu.x = posx;
					go.transform.position = positionu;
					
					go.active = true;
					wasActivated = true;
				}
				
				if (fadeInChild) rnds = go.GetComponentsInChildren(typeof(Renderer));else
								rnds = go.GetComponents(typeof(Renderer));
				
				if (wasActivated)
				{
					go.active = false;
					float posx = go.transform.position.x-50;
					Vector3 positionu = go.transform.position;
					positionu.x = posx;
					go.transform.position = positionu;
				}
				
				
				foreach (Renderer pr in rnds)
					if (pr)
					{
						iTween.stopType (pr.gameObject, "fade");
						cname = ShaderColor(pr.material.shader.name);
							if (cname!=string.Empty && cname!="_NotColor" )
							{
							scolor = pr.material.GetColor(cname);
							scolor.a = startalpha;
							pr.material.SetColor(cname,scolor);
							}
					}
				
				if (endalpha>startalpha) go.active = true;
				
				iTween.fadeTo(go, new Hashtable{
				           	{"time",fadetime},		
							{"includeChildren",fadeInChild},	
				           	{"alpha",endalpha}
				           	});
			
				yield return new WaitForSeconds(fadetime+ .1f);
				
				// A fade, for example 1 to 0, hides the object only after the tween and its extra
				// 0.1 seconds have run.
				if (endalpha<startalpha) go.active = false;
				
				
				if (destroyInEnd)
				{
				int zz;
				Vector3 becomeVar1;
				becomeVar1 = go.transform.position;
				becomeVar1.z = zz = -1;
				go.transform.position = becomeVar1;
				
				yield return new WaitForSeconds(timeOutDestroy+UnityEngine.Random.value);
				
				
				if (go) iTween.stop(go);
				
				GameObject.Destroy(go);
				}
	}
	
	
	#endregion
	
	
	 
	#region SHADER COLOR NAME
	/// <summary>
	/// Maps a shader name to the material colour property that holds its alpha. For example,
	/// "Particles/Additive" gives "_TintColor" and "Diffuse" gives "_Color". "_NotColor" tells
	/// callers to leave the colour untouched.
	/// </summary>
	string ShaderColor(string shname)
	{
		//берем имя шейдера
		string cname = string.Empty;
		
		//default shaders
		switch (shname)
		{
		case "Diffuse":cname = "_Color"; break;
		case "Transparent/Diffuse":cname = "_Color"; break;
		case "Particles/Additive":cname = "_TintColor"; break;
		case "Particles/Alpha Blended Premultiply":cname = "_NotColor"; break;
		case "Particles/Alpha Blended":cname = "_TintColor"; break;
		case "Particles/~Additive-Multiply":cname = "_TintColor"; break;
		
		case "Reflective/Specular":cname = "_Color"; break;
		case "Reflective/Diffuse":cname = "_Color"; break;
		case "Simple/Reflective-VertexLit":cname = "_Color"; break;
		
		case "Simple/BackTransp":cname = "_Color"; break;
		case "Simple/BackTranspRotate":cname = "_Color"; break;
		case "Simple/Mask":cname = "_Color"; break;
		case "Simple/Level":cname = "_Color"; break;
		case "Simple/Transparent":cname = "_Color"; break;
		case "Simple/Back":cname = "_NotColor"; break;
		default: break;
		}
		
		// Any unlisted shader name ends here with an error log. Callers then skip that renderer's
		// manual alpha write.
		if (cname == string.Empty) {UnityEngine.Debug.LogError("Not found main color name for shader: "+shname);}
		return cname;
	}
	#endregion
	
	
}
