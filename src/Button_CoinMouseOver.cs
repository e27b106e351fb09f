/*
 * Scales a coin button on hover and pulses it on each CoinPulse message. Both happen only while
 * ButtonsBusy is missing or false and the coin energy for the current GameType is charged. Start
 * records the base scale and a step of 5% of it. iPulse lets only one pulse run at a time and
 * blocks hover scaling while it runs; iClone turns hover scaling off.
 */
using UnityEngine;

[System.Serializable]
public class Button_CoinMouseOver : MonoBehaviour
{		
	public bool iClone = false;
	private Vector3 deltaScale;
	private Vector3 originScale;
	private bool iEnter = false;
	private bool iPulse = false;
	
	public void OnEnable ()
	{	
		// The listener is added on enable and removed on disable, so a disabled coin ignores
		// CoinPulse.
		Msg.AddListener("CoinPulse", new MsgDelegate(CoinPulse));
	}
	
	public void OnDisable ()
	{	
		Msg.RemoveListener("CoinPulse", new MsgDelegate(CoinPulse));
	}
	
	public void CoinPulse ()
	{	
		StartCoroutine_Auto(DoCoinPulse());
	}
	
	public System.Collections.IEnumerator DoCoinPulse ()
	{
		while (iPulse) yield return new WaitForSeconds(0.01f);
		
		iPulse = true;
		
		GlSingleton gs = GlSingleton.I();
		if (!gs.Cont("ButtonsBusy") || !gs.GetBoolean("ButtonsBusy"))
		{	
			string gameType = GlSingleton.I().GetString("GameType");
			if (ChargeDevice.GetChargeState(ChargeDevice.GetCoinEnergyID(gameType)))
			{
				Vector3 vDefOriginScale = originScale;
				
				// Five steps up and five down; with a step of 0.05 of the base, the peak is 1.25
				// times the base, reached after about 0.1 seconds.
				for (int i=0; i<5; i++)
				{
					originScale = originScale + deltaScale;
					transform.localScale = originScale;			
					yield return new WaitForSeconds(0.02f);
				}
					
				for (int i=0; i<5; i++)
				{
					originScale = originScale - deltaScale;
					transform.localScale = originScale;			
					yield return new WaitForSeconds(0.02f);
				}
				
				// The saved scale is restored exactly, dropping any drift from the repeated
				// additions.
				originScale = vDefOriginScale;
				transform.localScale = originScale;
			}
		}
		
		iPulse = false;
	}
	
	public void Start ()
	{	
		deltaScale = transform.localScale * 0.05f;
		originScale = transform.localScale;
	}
	
	public void OnMouseEnter ()
	{	
		GlSingleton gs = GlSingleton.I();
		if (!gs.Cont("ButtonsBusy") || !gs.GetBoolean("ButtonsBusy"))
		{
			string gameType = GlSingleton.I().GetString("GameType");
			if (ChargeDevice.GetChargeState(ChargeDevice.GetCoinEnergyID(gameType)))
			{
				iEnter = true;			
				if (!iPulse && !iClone)
				{
					transform.localScale = originScale + deltaScale;	
					
					SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
					su.PlaySound(this.gameObject, "ButtonOverSound");
				}
			}
		}
	}
	
	public void OnMouseExit ()
	{
		// Only an exit that follows a counted enter rescales the coin.
		if (iEnter)
		{		
			iEnter = false;
			if (!iPulse && !iClone) transform.localScale = originScale - deltaScale;		
		}
	}


	public void Main() {}
}
