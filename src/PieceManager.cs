/*
 * Broadcasts CheckState through Msg about fps times per second while in game mode, and shows
 * floating score particles on request. OnEnable starts the DoCheck loop and subscribes the Msg
 * handlers, and OnDisable undoes both. A score particle pops in, adds its score, wobbles, then
 * drifts up, fades and is destroyed. ForcedHide cuts its waits short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class PieceManager : MonoBehaviour
{
	public LayerBody currentlayer;
	public int fps = 30;
	float dTime; 
	/// <summary>
	/// Stays false until Start has fetched ga. OnEnable runs before Start, so without this guard
	/// the first DoCheck pass would read a null ga.
	/// </summary>
	bool checkEnable = false;

	Material scoreMaterial;

	GameArea ga;

	public void Start()
	{
		scoreMaterial = (Material)Resources.Load("Effect/Materials/ScoreMaterial");
		ga = GlSingleton.I().GetGA();

		checkEnable = true;
	}
	public void OnEnable()
	{
		dTime = 1.0f / fps;
		StartCoroutine("DoCheck");

		Msg.AddListener("DropAll", DropAll);
		Msg.AddListener("ShowScoreParticle", ShowScoreParticle);
		Msg.AddListener("ForcedHide", ForcedHide);
	}
	public void OnDisable()
	{
		StopCoroutine("DoCheck");

		Msg.RemoveListener("DropAll", DropAll);
		Msg.RemoveListener("ShowScoreParticle", ShowScoreParticle);
		Msg.RemoveListener("ForcedHide", ForcedHide);
	}

	public IEnumerator DoCheck()
	{
		float goTime;
		float waitTime;
		while(true)
		{
			// waitTime is whatever remains of the dTime period after the check. When nothing
			// remains, the loop yields a single frame instead.
			goTime = Time.time + dTime;

			if(checkEnable && ga.gameMode) Msg.Call("CheckState");

			waitTime = goTime - Time.time;

			if(waitTime > 0) yield return new WaitForSeconds(waitTime);
			else yield return null;
		}
	}

	public void DropAll()
	{
		{
			if(Stat.isLog) Debug.Log("--------------- No move checked! Do droping all pieces! (Currently is not programing) ---------------"); 
			
		}
	}

	public IEnumerator WaitAndCheck(float tm)
	{
		float goTime = Time.time + tm;
		// Polls every 0.02 s so ForcedHide can end the wait early. With no hide, it returns after
		// tm seconds.
		while(goTime > Time.time && !scoreParticleHide)
		{
			yield return new WaitForSeconds(0.02f);
		}
	}

	public void ShowScoreParticle(object pos, object scorenum)
	{
		StartCoroutine_Auto(ShowScoreParticleCor((Vector2)pos, RuntimeServices.UnboxInt32(scorenum))); 
	}

	/// <summary>
	/// Shared by every running particle: ForcedHide sets it for all of them, and each new particle
	/// clears it again.
	/// </summary>
	bool scoreParticleHide = false;

	public IEnumerator ShowScoreParticleCor(Vector2 pos, int scorenum)
	{
		scoreParticleHide = false;
		
		Element el = currentlayer.GetElement(pos, string.Empty);
		
		// The variant index is scorenum − 1 capped at 3, e.g. scorenum 2 gives 1 and scorenum 6
		// gives 3.
		int stonenum = scorenum - 1;
		if(stonenum > 3) stonenum = 3;

		GameObject particle = new Sprite("scoreParticle" + scorenum, 1, 1, scoreMaterial, 4, 2, stonenum, false, true); 
		particle.tag = "nomerge";
		
		particle.transform.localScale = particle.transform.localScale * (currentlayer.elSize * 0.7f);
		particle.transform.parent = currentlayer.elAnchor.transform;
		particle.transform.localPosition = currentlayer.GetXYObject(Vector3.zero, pos);
		
		float zpos;
	   	Vector3 ppos;
		zpos = particle.transform.localPosition.z - 5;
		ppos = particle.transform.localPosition;
		ppos.z = zpos;
		particle.transform.localPosition = ppos;
		
		iTween.scaleFrom(particle,  new Hashtable{
			{"time", 0.3f}, 
			{"scale", new Vector3(0.1f, 0.1f, 0.1f)}
		});

		yield return StartCoroutine_Auto(WaitAndCheck(0.3f));

		// Runs even after a ForcedHide, so the score is still added; scorenum 3 adds 30.
		Msg.Call("AddScore", scorenum * 10);	
		StartCoroutine_Auto(ScoreRotate(particle));
		
		Vector3 vv; 
		vv = (particle.transform.localPosition + new Vector3(0, 5, 0));
		iTween.moveTo(particle, new Hashtable{
			{"time", 2.5f}, 
			{"position", vv}, 
			{"transition", "linear"}
		});							
		iTween.fadeTo(particle, new Hashtable{
			{"time", 2.5f}, 
			{"alpha", 0.0f}
		});
		iTween.scaleTo(particle, new Hashtable{
			{"time", 2.5f}, 
			{"scale", new Vector3(0.1f, 0.1f, 0.1f)}, 
			{"transition", "linear"}
		});

		yield return StartCoroutine_Auto(WaitAndCheck(3.0f));

		iTween.stop(particle);
		Destroy(particle);
	}	

	public void ForcedHide()
	{
		scoreParticleHide = true;
	}

	public IEnumerator ScoreRotate(GameObject obj)
	{
		float goTime = Time.time + 1.5f;
		while(goTime > Time.time && !scoreParticleHide)
		{
			// The particle may already be destroyed when ForcedHide ends the parent coroutine,
			// hence the checks.
			if(obj)
			iTween.rotateTo(obj, new Hashtable{
				{"transition", "linear"}, 
				{"time", 0.2f}, 
				{"z", 15}
			});
			yield return StartCoroutine_Auto(WaitAndCheck(0.2f));
			
			if(obj)
			iTween.rotateTo(obj, new Hashtable{
				{"transition", "linear"}, 
				{"time", 0.2f}, 
				{"z", -30}
			});
			
			yield return StartCoroutine_Auto(WaitAndCheck(0.2f));
		}
		yield break;
	}
	public void Main()
	{
	}
}
