using UnityEngine;

[System.Serializable]
public class Button_CoffHO_Open : MonoBehaviour
{
	/// <summary>
	/// On click, starts the CofferOpen coroutine on the object GetHO returns.
	/// </summary>
	public void OnMouseDown ()
	{		
		GlSingleton.I().GetHO().StartCoroutine_Auto(GlSingleton.I().GetHO().CofferOpen());
	}
	public void Main() {}
}
