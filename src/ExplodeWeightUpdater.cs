/*
 * For a piece, finds its connected group of same-weight neighbours and writes the group's size to
 * elexpl on every cell visited. Do recomputes at a changed position and, when the old weight was
 * nonzero, at each neighbour still holding that weight. SetExplWeight applies the border and
 * eldetonate filters and runs the recursive flood fill in CalcExplWeight. CalcExplPossibility
 * scans all elements across frames and sends DropAll when no group reaches 3. EnableMarker and
 * DisableMarker spawn particle markers and destroy them a second later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExplodeWeightUpdater : MonoBehaviour
{
    public LayerPieces  currentlayer;
    public Vector2      mypos;
    private bool        iCalc = false;
    private GameObject  markerPrefab;
    //--------------------
    public void Start()
    {
        markerPrefab = (GameObject)Resources.Load("Effect/FireParticle5_prefab");
    }
    //--------------------
    public void Do(Vector2 pos, int oldweight)
    {
        mypos = pos;

        int myweight = currentlayer.GetElementWeight(pos, string.Empty);
        
        SetExplWeight(pos);
        
        // Neighbours that shared the old weight were in the old group, whose size has changed, so
        // each one is recomputed.
        if (oldweight != 0){
            Vector2 env;
            int envweight;
            for(int i = 0; i < currentlayer.envdirect.Length; ++i) {
                env = pos + currentlayer.envdirect[i];
                envweight = currentlayer.GetElementWeight(env, string.Empty);
                if (envweight == oldweight) {
                    SetExplWeight(env);
                }
            }
        }

    }
    //-------------------
    public void DoOne(Vector2 pos)
    {
        mypos = pos;
        SetExplWeight(pos);
    }

    //-------------------
    public int CalcExplWeight(Vector2 pos, Hashtable linkvisited, int explweight)
    {
        if (currentlayer.ValidXY(pos)) {
	        GameObject exploder = null;
            // The cell is recorded before any check, so the start cell and pieces in state 99 are
            // visited and later get the group's count even though they add nothing to it. The
            // ContainsKey test below keeps Add from seeing a key twice.
            linkvisited.Add(pos, exploder);
            
            Element el = currentlayer.GetElement(pos, string.Empty);
            int myweight = currentlayer.GetElementWeight(pos, string.Empty);
            if (myweight != 0){
                PieceInGame pieceInGame = null;
                if (el.elsprite) {
	                pieceInGame = (PieceInGame)el.elsprite.GetComponent("PieceInGame");
	            }
	            // A piece in state 99 is neither counted nor expanded, so it splits the group.
	            // Example: three same-weight pieces in a row give 3, but if the middle one is in
	            // state 99, starting from the left gives 1.
	            if (pieceInGame == null || pieceInGame.myState != 99){
                    ++explweight;
                    
                    Vector2 env;
                    Element envel = null;
                    int envweight;
                    for(int i = 0; i < currentlayer.envdirect.Length; ++i) {
                        env = pos + currentlayer.envdirect[i];
                        envel = currentlayer.GetElement(env, string.Empty);
                        envweight = currentlayer.GetElementWeight(env, string.Empty);
                        if (myweight == envweight && !linkvisited.ContainsKey(env)) {
                            explweight = CalcExplWeight(env, linkvisited, explweight);
                        }
                    }
	            }
            }
        }
        return explweight;
    }

    //-------------------
    public void SetExplWeight(Vector2 pos) 
    {
        LayerBody borderlayer = GlSingleton.I().GetGA().GetLayer("Borders");
	    Element borderElement = borderlayer.GetElement(pos, string.Empty);
	    // Positions covered by a border element of nonzero weight are left unchanged.
	    if (borderElement == null || borderElement.elweight == 0) {
            Element el = currentlayer.GetElement(pos, string.Empty);
            if (el != null && el.eldetonate != 3) { //  3 = do not explode
                Hashtable linkvisited = new Hashtable();
                int explwght = CalcExplWeight(pos, linkvisited, 0);
                // Every visited position, including the start, gets the same count, so all members
                // of one group share one elexpl.
                foreach (object key in linkvisited.Keys) {
                    el = currentlayer.GetElement((Vector2)key, string.Empty);
                    if (el != null) {
                        el.elexpl = explwght;
                    }
                }
                GlSingleton.I().ClearHash(linkvisited);
            }
        }
    }

    public GameObject EnableMarker(Vector2 pos) {
        GameObject marker = null;
        marker = Instantiate(markerPrefab) as GameObject;
        // Placed at the grid position relative to the layer's anchor, then shifted 0.1 toward
        // negative z.
        marker.transform.position = currentlayer.GetXYObject(currentlayer.elAnchor.transform.position, pos);
        Vector3 markerPosition = marker.transform.position;
        markerPosition.z = marker.transform.position.z - 0.1f;
        marker.transform.position = markerPosition;
        return marker;
    }
    
    public IEnumerator DisableMarker(Hashtable visited) {
        // Markers live one second. Entries whose value is null or already destroyed are skipped.
        yield return new WaitForSeconds(1.0f);
        GameObject marker = null;
        foreach (object key in visited.Keys) {
            marker = (GameObject)visited[key];
            if (marker) {
                Destroy(marker);
            }
        }
    }


    //-------------------
    public IEnumerator CalcExplPossibility()
    {
        iCalc = true;
        int maxExplWeight = 0;
        Element el = null;
        
    	// Enumerating a copy keeps the loop valid if the live table changes during the yields
    	// below.
    	Hashtable els = currentlayer.elements.Clone() as Hashtable;
	    
	    foreach (string key in els.Keys) {
		    // Reads from the live table, so a key removed since the copy yields null and is skipped.
		    el = (Element)currentlayer.elements[key];
		    if (el != null && el.elexpl > maxExplWeight)
			    maxExplWeight = el.elexpl;
            // One element per frame, so a full scan takes as many frames as there are elements.
            yield return null;
	    }
	    GlSingleton.I().ClearHash(els);
	    
	    // A maximum below 3 means no group of three or more same-weight pieces exists.
	    if (maxExplWeight < 3) {
	        if (Stat.isLog)
	            Debug.Log("maxExplWeight = " + maxExplWeight);
	        // there is no possibility to explode
	        // drop all pieces
	        Msg.Call("DropAll");
	    }
	    
        iCalc = false;
    }
}
