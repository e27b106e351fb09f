using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class SnowParticlesEmiter : MonoBehaviour
{
    public float width;

    public float emissiontime;
    
    public float size;
    
    public float dropspeed;

    public Material[] materials;

    //------------------------------------------------
    private GameObject partprefab;
	
	private float endtime;
	
	private Material material;
	
	public SnowParticlesEmiter()
	{
		width = 10f;
		emissiontime = 0.3f;
		size = 0.3f;
		dropspeed = 1.2f;
	}

    //------------------------------------------------
	public void Start ()
    {
		partprefab = (GameObject)Resources.Load ("Effect/RelaxSnow_prefab");
		// Setting endtime to now makes the first flake appear on the first Update.
		endtime = Time.time;
	}

    //------------------------------------------------
	public void Update ()
    {
		
		if (Time.time >= endtime) 
        {
			// One flake every emissiontime seconds at most, counted from the frame of emission,
			// not on a fixed grid.
			endtime = Time.time + emissiontime;
			PartEmit ();
		}
	}
	
    //------------------------------------------------
	public void PartEmit ()
    {
		// Random.Range with ints excludes 4, so materials must hold at least 4 entries.
		var num = UnityEngine.Random.Range (0, 4);
		GameObject part = (GameObject)Instantiate (partprefab);
		part.renderer.material = materials[num];
		part.transform.parent = gameObject.transform;
		part.transform.localScale = Vector3.one * size;
		// Spawns spread across width centred on the emitter, e.g. width 10 gives -5 to 5.
		part.transform.localPosition = Vector3.zero+new Vector3((UnityEngine.Random.value-0.5f)*width, 0, 0);
		
		SnowParticlesFly fly = (SnowParticlesFly)part.GetComponent (typeof(SnowParticlesFly));
		// теперь у элемента эти поля не имеют значения по умолчанию, а берутся из эмитора
		// Также возможно будет необходимо каике-то индивидуализировать поведение элементов эмитора
		// поэтому у них есть свои собственные поля со значениями по умолчанию
		fly.dropspeed = dropspeed;
		// Lifetime falls as speed rises, so flakes cover about 7 units before fading: 7 / 1.2 ≈
		// 5.8 s.
		fly.energy = 7/dropspeed;
	}
	
    // Required by UnityScript converter
    public void Main ()
    {
    }
}
