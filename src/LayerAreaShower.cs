/*
 * Keeps an area size and an element table, which Init sets together from its two arguments.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LayerAreaShower : MonoBehaviour
{
    public Vector2 areasize;
    public Hashtable elements;

    public void Init(Vector2 _areasize, Hashtable _elements)
    {
        areasize = _areasize;
        elements = _elements;
    }

    public void Main()
    {
    }
}
