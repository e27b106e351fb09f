/*
 * A click checks ChargeDevice.GetChargeState(100). If charged, it sends SwingOff with 100 and asks
 * the current game's component for a hint: mode 1 PA, 2 HO, 3 Ten. Any other mode shows no hint,
 * though SwingOff is still sent.
 */
using UnityEngine;
// Button_Hint.cs
// Button_Hint присоединен к кнопке-подсказке

[System.Serializable]
public class Button_Hint : MonoBehaviour {
		
		public int curgp;
		public bool chstate;

		public void OnMouseDown(){
	        chstate = ChargeDevice.GetChargeState(100);
		    if( chstate ) {
	            Msg.Call("SwingOff", 100);
			    curgp = GlSingleton.I().GetInt("CurrentGamePlay");
			    switch( curgp ){  // в зависимости от текущей игры
			        case 1:
			            GlSingleton.I().GetPA().ShowHint();				    
					break;
					case 2:
			            GlSingleton.I().GetHO().ShowHint();
					break;
					case 3:
			            GlSingleton.I().GetTen().ShowHint();
					break;
				}
			}
		}
}
