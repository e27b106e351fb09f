/*
 * Holds one board piece's data and game objects, with a unique id from a static counter shared by
 * all instances. Destruct hands the sprite and text objects to delayed random-time destruction and
 * destroys the texture.
 */
using UnityEngine;

[System.Serializable]
public class Element
{
    public static int idcount = 0;
    public int        id;
    public GameObject elsprite;
    public GameObject eltext;
    public int        elweight;         // 0 - 7
    public int        elexpl;           // 0 - 7
    public bool       elenable = true;
    public Texture2D  eltexture;
    public int        elage;            // 0 - 2
    public int        elspritenum;      // 1 - 7
    public int        eldetonate;       // 0 - 3
    public int        elsound;
    public int        elcollapsecount = 0;
    public int        elcollapserequired = 999;
    public string     eladdkey = string.Empty;
    //-----------------
    public Element(int _elweight)
    {
        elweight = _elweight;
        // The counter is incremented before it is read, so the first element gets id 1.
        ++idcount;
        id = idcount;
    }

    //------------------
    public void Destruct()
    {
        DestroyRandomTime x = null;
        if (elsprite)
        {
            // Each component with a Destruct method on the sprite or its children is called, and
            // having no such receiver is not an error.
            elsprite.BroadcastMessage("Destruct", null, SendMessageOptions.DontRequireReceiver);
            x = (DestroyRandomTime)elsprite.AddComponent("DestroyRandomTime");
        }
        if (eltext)
        {
            x = (DestroyRandomTime)eltext.AddComponent("DestroyRandomTime");
        }
        UnityEngine.Object.Destroy(eltexture);
        UnityEngine.Object.Destroy((object)this as GameObject);
    }
    
}
