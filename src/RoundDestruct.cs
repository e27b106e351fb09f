/*
 * On creation, finds the grid cell under the object, spawns a bomb particle effect and plays
 * sndName. A coroutine explodes that cell, waits one frame, and then explodes the ring of
 * surrounding cells one per tick. radiusDestruct picks 8 neighbours for 1 or 20 for 2. After the
 * ring, the effect is destroyed at once and the object one second later, after its iTween tweens
 * are stopped.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RoundDestruct : MonoBehaviour
{
    public int fps = 30;
    public LayerBody currentlayer;
    public string sndName;
    public int radiusDestruct;

    private float dTime;
    
    private Vector2 startvCR;   
    private Vector2[] directionDestruct;
    private Vector2[] radius1Destruct = new Vector2[] {new Vector2(-1, -1), new Vector2(-1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1)};
    private Vector2[] radius2Destruct = new Vector2[] {new Vector2(-1, -1), new Vector2(-1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1)
        , new Vector2(-2, -1), new Vector2(-2, 0), new Vector2(-2, 1), new Vector2(-1, 2), new Vector2(0, 2), new Vector2(1, 2), new Vector2(2, 1), new Vector2(2, 0), new Vector2(2, -1), new Vector2(1, -2), new Vector2(0, -2), new Vector2(-1, -2)};
    private GameObject explodePrefab;
    
    public void Start()
    {
       dTime = 1.0f / fps;
       startvCR =  currentlayer.GetCRObject(transform.localPosition); 
       explodePrefab = (GameObject)Instantiate(GlSingleton.I().GetGO("BombParticle"), transform.position, transform.rotation);
       SoundUtils su = (SoundUtils)(GlSingleton.I().Get("SoundUtils"));
       su.PlaySound(gameObject, sndName); 
       // Only 1 or 2 assign directionDestruct, which the loop in DoExplode needs.
       switch(radiusDestruct)
       {
         case 1:
                directionDestruct = radius1Destruct;
                break;
         case 2:
                directionDestruct = radius2Destruct;
                break;
        }
        StartCoroutine(DoExplode()); 
        // z becomes -1; startvCR was already read, so the target cells stay the same.
        transform.position = new Vector3(transform.position.x, transform.position.y, -1.0f);
    }

    public IEnumerator DoExplode()
    {    
      // The centre cell goes first; the offset tables leave out (0,0), so this is the only call
      // that hits it.
      GlSingleton.I().GetGA().ExplodeBlockNow(startvCR);   
      yield return null;
            
      for (int i = 0; i < directionDestruct.Length; i++)
      {
        float time = Time.time;
        float tt = time + dTime;
        // With radius 2 at fps 30, the 20 ring cells take about 20/30 ≈ 0.67 s.
        Vector2 vOCR = startvCR + directionDestruct[i];
        GlSingleton.I().GetGA().ExplodeElements(vOCR);  
        float ttime = tt - Time.time;   
        if (ttime > 0)
          yield return new WaitForSeconds(ttime);
        else
          yield return null; 
      }
      Destroy(explodePrefab);
      // The object outlives its effect by one second before DestroyNow runs.
      Invoke("DestroyNow", 1);
    }
    
    public void DestroyNow()
    {
      iTween.stop(gameObject); 
      Destroy(gameObject);
    }   
    public void Main()
    {
    }
}
