/*
 * Shows a lock icon that follows the mouse. "ShowArcadeLock" fades it in at the cursor, but only
 * while the player's arcade game lock is set. "HideArcadeLock" fades it out and returns it to its
 * start position, and "BroadcastChangeWindow" routes to the same hide. "ForcedHide" resets it
 * immediately. The visible flag is rechecked after each coroutine's one-frame wait, so when show
 * and hide overlap, the latest request wins. Update keeps the object on the cursor while
 * followCursor is set.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class ConfigArcadeLock : MonoBehaviour
{
	/// <summary>
	/// Set in Start. Its z is reused while following the cursor.
	/// </summary>
	public Vector3 startPos;

	public bool visible;
	public bool followCursor;
	
	public void OnEnable()
	{
		Msg.AddListener("ShowArcadeLock",new MsgDelegate(ShowArcadeLock));
		Msg.AddListener("HideArcadeLock",new MsgDelegate(HideArcadeLock));
		Msg.AddListener("ForcedHide",new MsgDelegate(ForcedHide));
		Msg.AddListener ("BroadcastChangeWindow", new MsgDelegate(BroadcastChangeWindow));
	}
	public void OnDisable()
	{
		Msg.RemoveListener("ShowArcadeLock",new MsgDelegate(ShowArcadeLock));
		Msg.RemoveListener("HideArcadeLock",new MsgDelegate(HideArcadeLock));
		Msg.RemoveListener("ForcedHide",new MsgDelegate(ForcedHide));
		Msg.RemoveListener ("BroadcastChangeWindow", new MsgDelegate(BroadcastChangeWindow));
	}
	
	public void Start()
	{
		startPos = gameObject.transform.position;
		ForcedHide();
	}
	
	public void Update()
	{
		if (followCursor)
			gameObject.transform.position = MousePos();
	}

	public Vector3 MousePos()
	{
	
		Camera cam = (GlSingleton.I().Get("Camera") as Camera);
		// Uses the camera registered as "Camera" and keeps the start depth, so the icon stays in
		// its layer.
		Vector3 pos =  cam.ScreenToWorldPoint(Input.mousePosition);
		pos.z = startPos.z;
		return pos;
	}
			
	public void ShowArcadeLock()
	{
		StartCoroutine(DoShowArcadeLock());
	}
		
	public void HideArcadeLock()
	{
		StartCoroutine(DoHideArcadeLock());
	}
	
	/// <summary>
	/// Start calls this so the lock begins hidden at its start position.
	/// </summary>
	public void ForcedHide()
	{
		followCursor = false;
		visible = false;
		gameObject.transform.position = startPos;
		(GlSingleton.I().Get("FaderShower") as FaderShower).QuickFade(gameObject);
	}
	
	public void BroadcastChangeWindow()
	{
		Msg.Call("HideArcadeLock");
	}
	
	private IEnumerator DoShowArcadeLock()
	{
		if (!visible && GlSingleton.I().Player().GetGameLock("Arcade"))
		{
			visible = true;
			gameObject.transform.position = MousePos();
			iTween.stop(gameObject);
			yield return new WaitForSeconds(0);
			// Rechecked because a hide may have cleared visible during the wait.
			if (visible)
			{
				iTween.fadeTo(gameObject,new Hashtable { { "time", .3f }, { "alpha", 1f } });
				followCursor = true;
			}
		}
		yield break;
	}
	
	private IEnumerator DoHideArcadeLock()
	{
		if (visible)
		{
			visible = false;
			iTween.stop(gameObject);
			yield return new WaitForSeconds(0);

			if (!visible)
			{
				iTween.fadeTo(gameObject,new Hashtable { { "time", .3f }, { "alpha", 0f } });
				followCursor = false;
				yield return new WaitForSeconds(.3f);
				// Returns to the start position only if no show arrived during the 0.3 second
				// fade.
				if (!visible) gameObject.transform.position = startPos;
			}
		}
		
		yield break;
	}
	
	public void Main()
	{
	}
	
}
