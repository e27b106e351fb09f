/*
 * Mouse enter and exit handlers that do nothing, so hovering has no effect.
 */
using UnityEngine;

[System.Serializable]
public class Button_CoffEff : MonoBehaviour
{
	public void OnMouseEnter ()
	{		
	}
	
	public void OnMouseExit ()
	{		
	}
	public void Main() {}
}
