/*
 * Queues changed positions and, in a coroutine started on enable and stopped on disable, handles
 * one per loop pass. It recomputes the same-weight group size there, then at each unqueued
 * neighbour whose nonzero weight differs, and then dequeues the position. Update restarts
 * CalcExplPossibility whenever none is running, so the DropAll check runs continuously. Unlike
 * ExplodeWeightUpdater, it has no border filter and no state-99 skip.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExplodeWeightUpdater_reserv : MonoBehaviour
{
    public LayerPieces  currentlayer;
    private Hashtable   posQueue = new Hashtable();
    private Vector2     mypos;
    private int         myweight;
    private Vector2     env;
    private int         envweight;
    private bool        iCalc = false;
    //--------------------
    public void Do(Vector2 pos)
    {
        // The table serves as a set: a position already queued is not added twice, and the value 1
        // is not read.
        if (!posQueue.Contains(pos))
            posQueue.Add(pos, 1);
    }
    //--------------------
	public void OnDisable()
	{
		StopCoroutine("UpdateQueue");
	}
	
	public void OnEnable()
	{
		// Started by name so that StopCoroutine with the same name can stop it.
		StartCoroutine("UpdateQueue");
	}
    //--------------------
    public IEnumerator UpdateQueue()
    {
        while (true)
        {
            if (posQueue.Count > 0) 
            {
                // Takes whichever key enumerates first. Hashtable order is unspecified, so this is
                // not first-in first-out. Breaking out before any yield ends the enumeration
                // before the table can change.
                foreach (Vector2 key in posQueue.Keys)
                {
                    mypos = key;
                    break;
                }
                myweight = currentlayer.GetElementWeight(mypos, string.Empty);
                
                yield return StartCoroutine(SetExplWeight(mypos));
                
                for(int i = 0; i < currentlayer.envdirect.Length; ++i)
                {
                    env = mypos + currentlayer.envdirect[i];
                    if (!posQueue.Contains(env))
                    {
                        envweight = currentlayer.GetElementWeight(env, string.Empty);
                        if (envweight != 0 && myweight != envweight)
                        {
                            yield return StartCoroutine(SetExplWeight(env));
                        }
                    }
                }
                // The position is removed only after processing, so Do calls for it during the
                // waits above are absorbed.
                posQueue.Remove(mypos);
            }
            yield return null;
        }
    }

    //-------------------
    public int CalcExplWeight(Vector2 pos, Hashtable linkvisited, int explweight)
    {
        if (currentlayer.ValidXY(pos)) {
            int myweight = currentlayer.GetElementWeight(pos, string.Empty);
            if (myweight != 0){
                ++explweight;
                
                // Only nonzero-weight cells are recorded, so a start cell of weight 0 gets no
                // elexpl update.
                linkvisited.Add(pos, myweight);
                Vector2 env;
                int envweight;
                for(int i = 0; i < currentlayer.envdirect.Length; ++i) {
                    env = pos + currentlayer.envdirect[i];
                    envweight = currentlayer.GetElementWeight(env, string.Empty);
                    if (myweight == envweight && !linkvisited.Contains(env)) {
                        explweight = CalcExplWeight(env, linkvisited, explweight);
                    }
                }
            }
        }
        return explweight;
    }

    //-------------------
    public IEnumerator SetExplWeight(Vector2 pos) 
    {
        Element el = currentlayer.GetElement(pos, string.Empty);
        if (el != null && el.eldetonate != 3) { //  3 = do not explode
            Hashtable linkvisited = new Hashtable();
            int explwght = CalcExplWeight(pos, linkvisited, 0);
            foreach (object key in linkvisited.Keys) {
                el = currentlayer.GetElement((Vector2)key, string.Empty);
                if (el != null) {
                    el.elexpl = explwght;
                }
            }
            // Waits one frame after writing the counts before clearing the table.
            yield return null;
            GlSingleton.I().ClearHash(linkvisited);
        }
    }
    //-------------------
    public void Update() 
    {
        // iCalc allows one scan at a time, and a new scan starts on the first Update after the
        // last one finishes.
        if (!iCalc) {
            StartCoroutine(CalcExplPossibility());
        }
    }
    //-------------------
    public IEnumerator CalcExplPossibility()
    {
        iCalc = true;
        int maxExplWeight = 0;
        Element el = null;
        
    	Hashtable els = currentlayer.elements.Clone() as Hashtable;
	    
	    foreach (string key in els.Keys) {
		    el = (Element)currentlayer.elements[key];
		    if (el != null && el.elexpl > maxExplWeight)
			    maxExplWeight = el.elexpl;
            yield return null;
	    }
	    
	    if (maxExplWeight < 3) {
	        // there is no possibility to explode
	        // drop all pieces
	        Msg.Call("DropAll");
	    }
	    
        iCalc = false;
    }
}
