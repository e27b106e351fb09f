/*
 * Breaks a game object into flying pieces: the object and up to three copies each get ParticleFly,
 * launched along one of four directions, plus Shrinker. DupleFire can add a burst of
 * texture-coloured fire particles first, and Particles and TextureParticles spawn a prefab effect
 * instead of copying the object. Duplication makes its copies through the LayerBody and then calls
 * its Merge(1), while DuplicationCross copies the object itself. Copies are made only while the
 * GlSingleton explode particle count is under its maximum. DuplicationAnimation is a coroutine, so
 * a MonoBehaviour has to start it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Exploder
{
	public float radius = 5f;
	public float power = 110f;
	/// <summary>
	/// Diagonal launch directions, one per piece in Duplication.
	/// </summary>
	Vector2[] forceDirection = new Vector2[] { new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, -1), new Vector2(-1, 1) };
	/// <summary>
	/// Axis-aligned launch directions used by DuplicationCross.
	/// </summary>
	Vector2[] forceDirectionCross = new Vector2[] { new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, -1), new Vector2(-1, 0) };
	AnimationClip[] anExplode;
	GameObject fireParticle;

	public Exploder()
	{
		// Loaded once per Exploder; DupleFire instantiates a fresh copy of it for each explosion.
		fireParticle = (GameObject)Resources.Load("Effect/FireParticle3_prefab");
	}

	public void Duplication(LayerBody currentlayer, GameObject obj, int elweight)
	{
		Component comp = obj.GetComponent("BoxCollider");
		if (comp)
			Object.Destroy(comp);

		int fdcount = forceDirection.Length;
		Vector3 pos = obj.transform.localPosition;
		// The original and every copy get 70% of the object's current scale.
		Vector3 curscale = obj.transform.localScale * 0.7f;
		obj.transform.localScale = curscale;

		// Random.Range with ints excludes the upper bound, so rndel is 0 to 3. The original takes
		// that direction and the loop gives each other direction to a copy. For example, rndel 2
		// sends the original along (-1,-1) and copies along (1,1), (1,-1) and (-1,1).
		int rndel = Random.Range(0, fdcount);
		ParticleFly ec = obj.AddComponent("ParticleFly") as ParticleFly;
		ec.Fly(forceDirection[rndel]);
		obj.AddComponent("Shrinker");

		for (int i = 0; i < fdcount; i++)
		{
			// The limit is checked again for each direction, so once the shared count reaches the
			// maximum the remaining directions get no copy, and the original may fly alone.
			if (GlSingleton.I().explodeParticleCount < GlSingleton.I().maxParticleCount)
			{
				if (i != rndel)
				{
					// Copies are drawn by the layer for the element weight rather than cloned from
					// obj, then take obj's parent and position.
					GameObject clone = currentlayer.DrawAloneElementXY(pos, elweight, false);
					clone.transform.localScale = curscale;
					clone.transform.parent = obj.transform.parent;
					clone.transform.localPosition = obj.transform.localPosition;
					clone.name = obj.name + "_part" + i;
					ec = clone.AddComponent("ParticleFly") as ParticleFly;
					ec.Fly(forceDirection[i]);
					clone.AddComponent("Shrinker");
				}
			}
		}
		currentlayer.Merge(1);
	}

	public void DuplicationCross(GameObject obj)
	{
		// The template is copied before the original gets ParticleFly and Shrinker, so copies made
		// from it don't carry those components twice; it is destroyed once the copies exist.
		GameObject objprefab = (GameObject)GameObject.Instantiate(obj);
		DuplicationCross(obj, objprefab);
		Object.Destroy(objprefab);
	}

	public void DuplicationCross(GameObject obj, GameObject objprefab)
	{
		int fdcount = forceDirectionCross.Length;
		Vector3 pos = obj.transform.localPosition;
		Vector3 curscale = obj.transform.localScale * 0.7f;
		obj.transform.localScale = curscale;

		int rndel = Random.Range(0, fdcount);
		ParticleFly ec = obj.AddComponent("ParticleFly") as ParticleFly;
		ec.Fly(forceDirectionCross[rndel]);
		obj.AddComponent("Shrinker");

		for (int i = 0; i < fdcount; i++)
		{
			if (GlSingleton.I().explodeParticleCount < GlSingleton.I().maxParticleCount)
			{
				if (i != rndel)
				{
					// Each copy comes from objprefab, so the caller's template decides what a
					// piece holds before ParticleFly and Shrinker are added.
					GameObject clone = (GameObject)GameObject.Instantiate(objprefab);
					clone.transform.localScale = curscale;
					clone.transform.parent = obj.transform.parent;
					clone.transform.localPosition = obj.transform.localPosition;
					clone.name = obj.name + "_part" + i;
					ec = clone.AddComponent("ParticleFly") as ParticleFly;
					ec.Fly(forceDirectionCross[i]);
					clone.AddComponent("Shrinker");
				}
			}
		}
	}

	public void DupleFire(LayerBody currentlayer, GameObject obj, int elweight)
	{
		GameObject fireParticleClone = (GameObject)GameObject.Instantiate(fireParticle);
		// The fire effect is parented to obj at its local origin, so it moves with the piece and
		// is scaled along with it when Duplication shrinks obj.
		fireParticleClone.transform.parent = obj.transform;
		fireParticleClone.transform.localPosition = Vector3.zero;
		EmitParticles(fireParticleClone, currentlayer.GetTexture(elweight));
		Duplication(currentlayer, obj, elweight);
	}

	/// <summary>
	/// anExplode needs at least six clips: index 0 for the original and 1 to 5 for the five copies.
	/// </summary>
	public IEnumerator DuplicationAnimation(LayerBody currentlayer, GameObject obj)
	{
		Animation aclip;
		aclip = obj.AddComponent("Animation") as Animation;
		aclip.AddClip(anExplode[0], "explode");
		aclip.Play("explode");
		GameObject[] objs = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			objs[i] = (GameObject)GameObject.Instantiate(obj);
			objs[i].transform.parent = obj.transform.parent;
			objs[i].transform.localPosition = obj.transform.localPosition;
			objs[i].name = obj.name + "_part" + i;
			aclip = objs[i].AddComponent("Animation") as Animation;
			aclip.AddClip(anExplode[i + 1], "explode");
			aclip.Play("explode");
		}
		yield return new WaitForSeconds(1);

		// obj may already be destroyed by the time the wait ends; the check only skips stopping
		// its tweens.
		if (obj)
			iTween.stop(obj);
		Object.Destroy(obj);
		for (int i = 0; i < 5; i++)
			Object.Destroy(objs[i]);

		currentlayer.Merge(1);
		yield return null;
	}

	public void Particles(LayerBody currentlayer, GameObject obj, int elweight)
	{
		GameObject ppse = GlSingleton.I().GetGO("ParticlePieceExplode");
		GameObject ppse1 = (GameObject)GameObject.Instantiate(ppse, obj.transform.position, obj.transform.rotation);
		// The spawned effect shows the layer texture for this element weight; obj itself is not
		// copied, only given a Shrinker.
		ppse1.renderer.material.mainTexture = currentlayer.GetTexture(elweight);
		Shrinker shr = obj.AddComponent(typeof(Shrinker)) as Shrinker;
	}

	public void TextureParticles(LayerBody currentlayer, GameObject obj, int elweight)
	{
		GameObject ppse = GlSingleton.I().GetGO("ParticleTextureExplode");
		GameObject ppse1 = (GameObject)GameObject.Instantiate(ppse, obj.transform.position, obj.transform.rotation);
		ParticleShape pss = ppse1.GetComponent("ParticleShape") as ParticleShape;
		pss.shapeTexture = currentlayer.GetTexture(elweight);
		// Do runs after shapeTexture is set, so the effect is built from this element's texture.
		pss.Do();
		Shrinker shr = obj.AddComponent(typeof(Shrinker)) as Shrinker;
	}

	public void EmitParticles(GameObject partSys, Texture2D tex)
	{
		// A null texture leaves the emitter untouched.
		if (tex)
		{
			int w = tex.width;
			int h = tex.height;
			ParticleEmitter ps = partSys.GetComponent("ParticleEmitter") as ParticleEmitter;
			Color c;

			// Samples every eighth pixel on each axis: a 64x64 texture gives 8x8 = 64 samples.
			// Each opaque sample emits one particle of its colour with a random in-plane velocity,
			// size 0.05 and energy 0.3.
			for (int x = 0; x < w; x += 8)
			{
				for (int y = 0; y < h; y += 8)
				{
					c = tex.GetPixel(x, y);
					if (c.a > 0)
						ps.Emit(partSys.transform.position, Random.insideUnitCircle, 0.05f, 0.3f, c);
				}
			}
			// Zero emission rates keep the emitter from adding any particles beyond this burst
			// once emit is on.
			ps.minEmission = 0f;
			ps.maxEmission = 0f;
			ps.emit = true;
		}
	}

	public void Main()
	{
	}
}
