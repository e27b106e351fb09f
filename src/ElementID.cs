/*
 * Attaches one public, inspector-editable integer, elweight, to a game object.
 */
using UnityEngine;

[System.Serializable]
public class ElementID : MonoBehaviour
{
	public int elweight;
}
