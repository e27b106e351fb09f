/*
 * The first click starts the Done coroutine of the gameplay that CurrentGamePlay selects: 0 uses
 * GetGA, 1 GetPA, 2 GetHO and 3 GetTen.
 */
using UnityEngine;

[System.Serializable]
public class Button_DoneGamePlay : MonoBehaviour
{	
	public int currgp;
	public bool iReadyToClick = true;
	
	public void Start ()
	{	
		iReadyToClick = true;
	}

	public void OnMouseDown ()
	{	
		if (iReadyToClick)
		{
			iReadyToClick = false;
			
			currgp = GlSingleton.I().GetInt("CurrentGamePlay");       
	       // Any other value matches no case, yet iReadyToClick is already false, so later clicks
	       // do nothing.
	       switch (currgp) 
			{
				case 0:   
					GlSingleton.I().GetGA().StartCoroutine_Auto(GlSingleton.I().GetGA().Done());
					break;
				case 1: 
					GlSingleton.I().GetPA().StartCoroutine_Auto(GlSingleton.I().GetPA().Done());
					break; 
				case 2: 
					GlSingleton.I().GetHO().StartCoroutine_Auto(GlSingleton.I().GetHO().Done());
					break;
				case 3: 
					GlSingleton.I().GetTen().StartCoroutine_Auto(GlSingleton.I().GetTen().Done());
					break;
			}
		}
	}
	
	public void Main() {}
}
