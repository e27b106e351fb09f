/*
 * Each frame in game mode, sends CheckState to the layer's element anchor and its children;
 * objects lacking a handler are skipped.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PieceManagerReserve : MonoBehaviour
{
	public LayerBody currentlayer;
	public int col;
	public int row;
	bool doCheck = false;

	public void Update()
	{
		if(!doCheck) DoCheck();
	} 
	
	public void DoCheck()
	{
		doCheck = true;
		if(GlSingleton.I().GetGA().gameMode) currentlayer.elAnchor.BroadcastMessage("CheckState", null,SendMessageOptions.DontRequireReceiver);
		doCheck = false;
	}

	public void Main()
	{
	}
}
