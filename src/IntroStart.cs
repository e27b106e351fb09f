/*
 * A click or Escape runs the intro-to-menu transition once. DoHideStump locks ButtonsBusy and
 * EscBusy, hides and enlarges the ConfigMain menu, and then tweens it back to its saved pose while
 * the intro shrinks aside. It then destroys the intro, waits for optional name entry and releases
 * the locks. It sends the menu event and removes the background three seconds later.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class IntroStart : MonoBehaviour
{
	public GameObject intro;
	public bool gameStarted = false;

	private Vector3 oldmmsize;

	private Vector3 oldstsize;
	private Vector3 oldmmpos;
	private Vector3 oldstpos;
	private Vector3 stsize = new Vector3(0.48f, 0.48f, 1);
	private Vector3 stpos = new Vector3(0.05f*-1, 0.17f, 0);
	private GameObject st;
	public float stumptime = 0.7f;

	public void OnMouseDown ()
	{
		StartGame ();
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) StartGame ();
	}

	public void StartGame()
	{
		if(!gameStarted)
		{
			gameStarted = true; //to prevent coroutine overlapping
			StartCoroutine(DoHideStump ());
		}
	}

	public IEnumerator DoHideStump ()
	{
		GlSingleton.I().Set("ButtonsBusy", true);
		GlSingleton.I().ReReg("EscBusy", true);

		while(!GlSingleton.I().Cont("ConfigMain")) yield return new WaitForSeconds (0.01f);

		var mm = GlSingleton.I().Get("ConfigMain") as ConfigMain;
		var mmGO = mm.gameObject;
		// Saved before the menu is moved so the tweens can bring it back to this pose.
		oldmmpos = mmGO.gameObject.transform.localPosition;
		oldmmsize = mmGO.gameObject.transform.localScale;

		var mmsize = new Vector3(2.09f, 2.09f, 1);
		var mmpos = new Vector3(0.08957112f, (0.3593628f)*-1, 5);

		(GlSingleton.I().Get("FaderShower") as FaderShower).QuickFade (mmGO); //make invisible
		mmGO.gameObject.transform.localScale = mmsize;
		mmGO.gameObject.transform.localPosition = mmpos;

		var bsz = 0.1f;
		var bb2 = intro.transform.localScale;
		bb2.z = bsz;
		intro.transform.localScale = bb2;

		var backworld = GameObject.Find ("MainIntro"); //World background
		var buttonskip = GameObject.Find ("IntroAnchor/Button_Skip");

		backworld.transform.position = new Vector3(0, 0, 0);

		BackgroundMusicPlayer bmp = (BackgroundMusicPlayer)GlSingleton.I().Get("BackgroundMusicPlayer");
		bmp.Go ("MenuMusic");

		(GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine(
			(GlSingleton.I().Get("FaderShower") as FaderShower).Fade (buttonskip, 1, stumptime)
			);

		(GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine(
			(GlSingleton.I().Get("FaderShower") as FaderShower).Show (mmGO, 1, stumptime)
			);

		// Tweens begin halfway through the fades; with stumptime 0.7 they start at 0.35 s and the
		// next wait ends at 1.05 s.
		yield return new WaitForSeconds(stumptime*0.5f);

		iTween.scaleTo(mmGO, new Hashtable { {"time", stumptime}, {"scale", oldmmsize}, {"transition", "easeInSine"} });
		iTween.scaleTo(intro, new Hashtable { {"time", stumptime}, {"scale", stsize}, {"transition", "easeInSine"} });

		iTween.moveTo(mmGO, new Hashtable { {"time", stumptime}, {"position", oldmmpos}, {"transition", "easeInSine"} });
		iTween.moveTo(intro, new Hashtable { {"time", stumptime}, {"position", stpos}, {"transition", "easeInSine"} });

		yield return new WaitForSeconds(stumptime);

		mm = (ConfigMain)GlSingleton.I().Get("ConfigMain");
		mm.StartCoroutine(mm.StartAnim());
		Msg.Call("StumpParticlesEnable");

		var cc = GlSingleton.I().GetGO("CenterIntro");
		cc.transform.parent = null;
		cc.transform.localPosition = new Vector3(0, 1.25f, 0);

		intro.animation.Stop();
		Destroy (intro);

		if(GlSingleton.I().Cont("ConfigNewPl"))
		{
			ConfigNewPl np = (ConfigNewPl)GlSingleton.I().Get("ConfigNewPl");
			// Buttons stay locked until name entry finishes.
			yield return np.StartCoroutine(np.GetName());
		}

		GlSingleton.I().Set("ButtonsBusy", false);
		GlSingleton.I().Set("EscBusy", false);

		Msg.Call("InterfaceEvent", "Intro", "iMenuMain", 1);

		yield return new WaitForSeconds(3);

		Destroy(backworld);
	}


	public void Main() {}
}
