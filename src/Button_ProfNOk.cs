/*
 * Confirms a new profile name. A click on an active button marks buttons busy, and only when
 * enable is true does it play the click sound, hide "MenuProfN" and set done.
 */
using System;
using UnityEngine;

[Serializable]
public class Button_ProfNOk : MonoBehaviour
{
	public bool enable;
	public bool done;
	private MenuManager mm;
	
	public void Start ()
	{
		mm = (MenuManager) GlSingleton.I().Get ("MenuManager");
	}
	
	public void OnMouseDown ()
	{
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			// When enable is false the "NoSound" clip plays and the busy flag is cleared straight
			// away, because no window transition follows; the same happens when no menu manager
			// was found.
			if ((bool) enable) {
				((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
				if ((bool) mm) {
					mm.StartCoroutine_Auto (mm.HideWindow ("MenuProfN"));
				} else {
					GlSingleton.I().Set ("ButtonsBusy", false);
				}
				done = true;
			} else {
				((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "NoSound");
				GlSingleton.I().Set ("ButtonsBusy", false);
			}
		}
	}
	
	public void Main ()
	{
	}

	public Button_ProfNOk()
	{
		enable = false;
		done = false;
	}
}
