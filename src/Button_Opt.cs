/*
 * Opens the options window. Before showing MenuOpt, it places two slider knobs from the SndEffect
 * and SndMusic config values, and it sets the full-screen, custom-cursor and show-tips diamonds
 * from config booleans. Both sliders use the same placement: a knob diamond and its border are
 * moved along the track of a registered arrow border.
 */
using UnityEngine;
// Button_Opt.cs
// Button_Opt присоединен к кнопке-Opt

[System.Serializable]
public class Button_Opt : MonoBehaviour {

		public void OnMouseDown(){
		 if( Interface.CheckActive(gameObject) ) {  // для самостоятельного управления подсветкой В КОРУТИНЕ !  
		     GlSingleton.I().Set("ButtonsBusy", true); // занято 
		    ((SoundUtils) GlSingleton.I().Get("SoundUtils")).PlaySound(gameObject, "ButtonClickSound");
		    
		    // расчет позиций
		    float sndeff = GlSingleton.I().GetConfigFloat("SndEffect");
			 GameObject myborder = GlSingleton.I().Get("OptionsBorder_ArrowSV") as GameObject;
			 // Usable width is the track's world x-scale minus 0.5, and the left end is its centre
			 // minus half that. Scale 4.5 at centre x 1 gives width 4 and left -1.
			 float barwidth = (myborder.transform.lossyScale.x - 0.50f );
			 float left = myborder.transform.position.x - barwidth * 0.50f;
            // ищем объекты для переключения - разная ширина
            	GameObject mydiam = GlSingleton.I().Get("OptionsDiam_SV") as GameObject; 
            	GameObject border = GlSingleton.I().Get("OptionsBorder_SV") as GameObject; 
            	// Only pos.x is replaced, so y and z stay. The diamond and its border both go to
            	// value*width + left. With width 4 and left -1, SndEffect 0.25 gives x 0 and 1.0
            	// gives x 3.
            	Vector3 pos = mydiam.transform.position;
            	pos.x = sndeff * barwidth + left;
            	mydiam.transform.position = pos;
            	pos = border.transform.position;
            	pos.x = sndeff * barwidth + left;
            	border.transform.position = pos;
            	
						  // The music slider repeats the same placement on the MV objects, reusing
						  // the variables.
						  float sndmusic = GlSingleton.I().GetConfigFloat("SndMusic");
						 myborder = GlSingleton.I().Get("OptionsBorder_ArrowMV") as GameObject;
						 barwidth = (myborder.transform.lossyScale.x - 0.50f );
						 left = myborder.transform.position.x - barwidth * 0.50f;
						// ищем объекты для переключения - разная ширина
						mydiam = GlSingleton.I().Get("OptionsDiam_MV") as GameObject; 
						border = GlSingleton.I().Get("OptionsBorder_MV") as GameObject; 
						pos = mydiam.transform.position;
						pos.x = sndmusic * barwidth + left;
						mydiam.transform.position = pos;
						pos = border.transform.position;
						pos.x = sndmusic * barwidth + left;
						border.transform.position = pos;
        	
        	// Фулл и кастом
        	   // FullScreen
                  GameObject mydiamfs = GlSingleton.I().Get("OptionsDiam_FS") as GameObject;
                     // The diamond's active flag shows the stored option: active means on.
                     mydiamfs.active = GlSingleton.I().GetConfigBoolean("FullScreen");
        	   // Custom Cursor
        		   GameObject mydiamcc = GlSingleton.I().Get("OptionsDiam_CC") as GameObject;
        			  mydiamcc.active = GlSingleton.I().GetConfigBoolean("CustomCursor");

        	   // Tips
        		   GameObject mydiamst = GlSingleton.I().Get("OptionsDiam_ST") as GameObject;
        			  mydiamst.active = GlSingleton.I().GetConfigBoolean("ShowTips");
        			  
		    // The window is shown last, so its knobs and diamonds are already placed when it
		    // appears.
		    MenuManager mmanager = (MenuManager) GlSingleton.I().Get("MenuManager");
			 mmanager.StartCoroutine( mmanager.ShowWindow("MenuOpt") ); 
			}
		}
}
