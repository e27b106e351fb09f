/*
 * On creation, spawns an ice-wave particle effect at the object and plays sndName. It records the
 * object's grid cell and chooses a ring of offsets from radiusDestruct. Everything runs inside
 * Start, and both the effect and the object are removed 1.5 s later.
 */
using System;
using UnityEngine;

[Serializable]
public class RoundFreeze : MonoBehaviour
{
    public int fps = 30;
    public LayerBody currentlayer;
    public string sndName;
    public int radiusDestruct;

    private float dTime;
    
    private Vector2 vCR;   
    private Vector2[] directionDestruct;
    private Vector2[] radius1Destruct = new Vector2[] {new Vector2(-1, -1), new Vector2(-1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1)};
    private Vector2[] radius2Destruct = new Vector2[] {new Vector2(-1, -1), new Vector2(-1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1)
        , new Vector2(-2, -1), new Vector2(-2, 0), new Vector2(-2, 1), new Vector2(-1, 2), new Vector2(0, 2), new Vector2(1, 2), new Vector2(2, 1), new Vector2(2, 0), new Vector2(2, -1), new Vector2(1, -2), new Vector2(0, -2), new Vector2(-1, -2)};
    private GameObject explodePrefab;
    
    public void Start()
    {
       dTime = 1.0f / fps;       
       vCR =  currentlayer.GetCRObject(transform.localPosition); 
       explodePrefab = (GameObject)Instantiate(GlSingleton.I().GetGO("IceWaveParticle"), transform.position, transform.rotation);
       SoundUtils su = (SoundUtils)(GlSingleton.I().Get("SoundUtils"));
       su.PlaySound(gameObject, sndName);
       // Only 1 or 2 assign directionDestruct, which DoExplode loops over.
       switch(radiusDestruct)
       {
         case 1:
                directionDestruct = radius1Destruct;
                break;
         case 2:
                directionDestruct = radius2Destruct;
                break;
        }
        // Here DoExplode is an ordinary method, not a coroutine, so it finishes before Start moves
        // on.
        DoExplode();
        transform.position = new Vector3(transform.position.x, transform.position.y, -1.0f);
    }

    public void DoExplode()
    {    
      Vector2 vOCR = new Vector2(); 
      for (int i = 0; i < directionDestruct.Length; i++)
      {
        vOCR = vCR + directionDestruct[i]; 
      }
      // The effect and the object are both timed for 1.5 s, so they go away together.
      Destroy(explodePrefab, 1.5f);
      Invoke("DestroyNow", 1.5f);
    }
    
    public void DestroyNow()
    {
      iTween.stop(gameObject); 
      // Tweens on this object are stopped before it is destroyed.
      Destroy(gameObject);
    }   
    public void Main()
    {
    }
}
