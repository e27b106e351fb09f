using System;
using UnityEngine;

/// <summary>
/// On the Effect/ParticleTextureExplode prefab: Do emits one burst of particles from the opaque
/// texels of shapeTexture through this object's ParticleEmitter (Exploder.EmitParticles).
/// </summary>
[Serializable]
public class ParticleShape : MonoBehaviour
{
	public Texture2D shapeTexture;

	public void Do()
	{
		GlSingleton gl = GlSingleton.I();
		Exploder exploder = gl.Cont("Exploder") ? gl.Get("Exploder") as Exploder : new Exploder();
		exploder.EmitParticles(gameObject, shapeTexture);
	}
}
