/*
 * Spawns pieces at grid cell pos on the "Pieces" layer. Each step is paced to fps while the
 * component is enabled. A piece is spawned only if game mode is on, the last spawned sprite is
 * gone or has fallen to nextPosition, CheckDrop moves pos, and the random weight is non-zero. The
 * new element gets CheckStateNow and a Grower with a 0.2 s grow time.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
public class Mother : MonoBehaviour
{
	public int fps = 30;
	
	public Vector2 pos;
	public Vector2 targetPos;
	
	public float bornDistance = 1.0f;
	private GameObject newsprite;
	private float nextPosition;
	
	private bool iDo = false;
		
	private float dTime;
	private float oldTime;
		
	//-------------------------------------------------------------------------------------
	
	public void Start()
	{
		// The threshold is bornDistance cells below this object's local y: y 5, elSize 0.5 gives
		// 4.5.
		nextPosition = transform.localPosition.y - bornDistance * GlSingleton.I().GetGA().GetLayer("Pieces").elSize;
	}
	
	//-------------------------------------------------------------------------------------

	public void OnDisable()
	{
		StopCoroutine("DoMother");
	}
	
	//-------------------------------------------------------------------------------------
	
	public void OnEnable()
	{
		dTime = 1.0f / fps;
		oldTime = Time.time;
		StartCoroutine("DoMother");
	}

	//-------------------------------------------------------------------------------------
	
	public IEnumerator DoMother()
	{
		float finishTime;
		float timeDelta;
		float difTime;
		LayerPieces p;
		int wg;
		GameArea ga;
		Grower grower;
		
		p = (LayerPieces) GlSingleton.I().GetGA().GetLayer("Pieces");
		ga = GlSingleton.I().GetGA();
		
		while(true)
		{
			finishTime = Time.time;
			timeDelta = finishTime + dTime;
			
			iDo = true;
			
			// Unity's == also treats a destroyed sprite as null, so spawning resumes then.
			if(ga.gameMode && (newsprite == null || newsprite.transform.localPosition.y <= nextPosition) )
			{
				targetPos = ga.CheckDrop(pos);
				// If CheckDrop returns pos unchanged, the cell cannot drop and nothing spawns.
				if(targetPos != pos)
				{
					wg = ga.GetRandomWeight();
					// A weight of zero skips spawning for this step.
					if(wg != 0)
					{
						newsprite = p.AddElement(pos, wg, true);
						Msg.Call(newsprite, "CheckStateNow");
						
						grower = (Grower) newsprite.AddComponent(typeof(Grower));
						grower.growtime = 0.2f;
					}
				}
			}
			
			iDo = false;
			
			difTime = timeDelta - Time.time;
			if(difTime > 0)
				yield return new WaitForSeconds(difTime);
			else
				yield return null;
		}
	}
	
	public void Destruct()
	{
		// The coroutine is stopped by name, matching how OnEnable started it.
		StopCoroutine("DoMother");
		UnityEngine.Object.Destroy(this);
	}
	
	public void Main()
	{
	}
}
