/// <summary>
/// Holds one menu entry: its object, a direction, a transition name, a size and a modal flag. The
/// shorter constructors chain down to the full one, using a size of (10, 7.5) and modal false by
/// default. The static SetButton helpers turn an object into a button by adding components by name.
/// They accept either the object or a key looked up in GlSingleton.
/// </summary>
[System.Serializable]
public class MenuElement
{
    public UnityEngine.GameObject obj;
    public UnityEngine.Vector2 direction;
    public string transition;
    public UnityEngine.Vector2 size;
    public bool modal = false;
    public MenuElement (UnityEngine.GameObject _obj, UnityEngine.Vector2 _direction, string _transition)
        : this(_obj, _direction, _transition, new UnityEngine.Vector2(((float)(10)), 7.5F))
    {
    }
    
    public MenuElement (UnityEngine.GameObject _obj, UnityEngine.Vector2 _direction, string _transition, UnityEngine.Vector2 _size)
        : this(_obj, _direction, _transition, _size, false)
    {
    }
    
    public MenuElement (UnityEngine.GameObject _obj, UnityEngine.Vector2 _direction, string _transition, UnityEngine.Vector2 _size, bool _modal)
    {
        this.obj = _obj;
        this.direction = _direction;
        this.transition = _transition;
        this.size = _size;
        this.modal = _modal;
    }
    
    public static UnityEngine.GameObject SetButton (string objname, string ClickScript)
    {
        // The object is read from GlSingleton by key and passed to the object overload.
        UnityEngine.GameObject buttonObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(GlSingleton.I().Get(objname), typeof(UnityEngine.GameObject))));
        return SetButton(buttonObj, ClickScript);
    }
    
    public static UnityEngine.GameObject SetButton (UnityEngine.GameObject obj, string ClickScript)
    {
        // A null or destroyed object skips all changes and is returned as given.
        if (obj)
        {
            // An AudioSource is added on every call, and playOnAwake is turned off so it only
            // plays when triggered.
            obj.AddComponent("AudioSource");
            obj.audio.playOnAwake = false;
            UnityEngine.MeshCollider collider = ((UnityEngine.MeshCollider)(obj.GetComponent("MeshCollider")));
            // A MeshCollider is added only when none exists, unlike the typed overload below.
            if (!collider)
            {
                obj.AddComponent("MeshCollider");
            }
            obj.AddComponent("Button_MouseOver");
            // An empty ClickScript adds no click handler; any other value is added as a component
            // name.
            if ((ClickScript as string) != string.Empty)
            {
                obj.AddComponent(ClickScript);
            }
        }
        return obj;
    }
    
    public static UnityEngine.GameObject SetButton (string objname, string ClickScript, int buttontype)
    {
        UnityEngine.GameObject buttonObj = ((UnityEngine.GameObject)(Boo.Lang.Runtime.RuntimeServices.Coerce(GlSingleton.I().Get(objname), typeof(UnityEngine.GameObject))));
        return SetButton(buttonObj, ClickScript, buttontype);
    }
    
    public static UnityEngine.GameObject SetButton (UnityEngine.GameObject obj, string ClickScript, int buttontype)
    {
        if (obj)
        {
            // The type picks the hover setup: 1 is sound and hover, 2 is hover with no sound, 3 is
            // sound and hover without scaling, 4 is sound only. Any other value adds neither sound
            // nor hover.
            switch (buttontype)
            {
                case 1:
                {
                    obj.AddComponent("AudioSource");
                    obj.audio.playOnAwake = false;
                    obj.AddComponent("Button_MouseOver");
                    break;
                }
                case 2:
                {
                    obj.AddComponent("Button_MouseOverNoSnd");
                    break;
                }
                case 3:
                {
                    obj.AddComponent("AudioSource");
                    obj.audio.playOnAwake = false;
                    obj.AddComponent("Button_MouseOverNoScale");
                    break;
                }
                case 4:
                {
                    obj.AddComponent("AudioSource");
                    obj.audio.playOnAwake = false;
                    break;
                }
            }
            // Here the MeshCollider is added without checking for an existing one.
            obj.AddComponent("MeshCollider");
            if ((ClickScript as string) != string.Empty)
            {
                obj.AddComponent(ClickScript);
            }
        }
        return obj;
    }
    
    public void Main ()
    {
    }
}
