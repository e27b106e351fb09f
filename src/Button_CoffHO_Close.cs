using UnityEngine;

[System.Serializable]
public class Button_CoffHO_Close : MonoBehaviour
{
	/// <summary>
	/// On click, starts the CofferClose coroutine on the object GetHO returns.
	/// </summary>
	public void OnMouseDown ()
	{		
		GlSingleton.I().GetHO().StartCoroutine_Auto(GlSingleton.I().GetHO().CofferClose());
	}
	public void Main() {}
}
