/*
 * When this button is active, a click toggles diam and copies its new state to the Cursor object
 * tree and to the CustomCursor config value.
 */
using UnityEngine;

[System.Serializable]
public class Button_CustomCursor : MonoBehaviour
{
	public GameObject diam;

	public void OnMouseDown ()
	{	
		if (Interface.CheckActive(this.gameObject))
		{
			GlSingleton gs = GlSingleton.I();
			
			// Toggling diam first makes its state the single value that the cursor and the saved
			// config follow.
			diam.active = !diam.active;
			gs.GetGO("Cursor").SetActiveRecursively(diam.active);
			
			GlSingleton.I().SetConfig("CustomCursor", diam.active);			
					
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
		}
	}
	public void Main() {}
}
