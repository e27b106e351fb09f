/*
 * Sends "PanelUpStop" true when this renderer becomes visible to a camera and false when it leaves
 * view.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CheckerUpPanel : MonoBehaviour
{
	
	public void OnBecameInvisible ()
	{
		Msg.Call("PanelUpStop", false);
	}
	
	public void OnBecameVisible ()
	{
		Msg.Call("PanelUpStop", true);
	}
	
	public void Main ()
	{
	}
	
}
