/*
 * Sends "PanelDownStop" true when this renderer becomes visible to a camera and false when it
 * leaves view.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CheckerDownPanel : MonoBehaviour
{
	
	public void OnBecameInvisible ()
	{
		Msg.Call("PanelDownStop", false);
	}
	
	public void OnBecameVisible ()
	{
		Msg.Call("PanelDownStop", true);
	}
	
	public void Main ()
	{
	}
	
}
