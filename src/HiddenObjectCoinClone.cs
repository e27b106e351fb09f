/*
 * Handles clicks on a coin clone. When any hit object is a hint, coin, menu or quest button, the
 * clone stops ConsoleCoin following the cursor and destroys itself; the menu and quest buttons
 * also get the click passed on to their own components.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class HiddenObjectCoinClone : MonoBehaviour {


	public void OnMouseDown() {
		Camera camera = (Camera)GlSingleton.I().Get("Camera");
		var mP = Input.mousePosition;
		RaycastHit[] hit = null;
		Ray ray = camera.ScreenPointToRay (mP);
		hit = Physics.RaycastAll (ray);


		for (var i = 0; i < hit.Length; i++) {
			var objName = hit[i].transform.gameObject.name;
			if (objName == "Button_Hint") { 
				Action();
			}
			else if (objName == "Border_Hint") { 
				Action();
			}
			else if (objName == "Coin") {
				Action();
			}
			else if (objName == "Button_Menu") {
				Button_Abort m = (Button_Abort)hit[i].transform.gameObject.GetComponent("Button_Abort");
				m.ShowMenu();
				Action();
			} 
			else if (objName == "Button_Quest") {
				Button_Help m = (Button_Help)hit[i].transform.gameObject.GetComponent("Button_Help");
				m.OnMouseDown();
				Action();
			} 

		}


	}

	public void Action() {
		// Clears the static follow flag before the object is destroyed.
		ConsoleCoin.followCursor = false;
		Destroy(this.gameObject);
	}
}
