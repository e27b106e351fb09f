/// <summary>
/// Tags a GameObject with a name (self) and an integer state that other code changes through
/// "InterfaceEvent" messages. Each enabled instance listens on Msg, and an event whose dst equals
/// self saves the old state, stores the new one and sends "InterfaceState" to its own object.
/// CheckActive treats an object as clickable only when its state is 1 and the global "ButtonsBusy"
/// flag is not set.
/// </summary>
[System.Serializable]
public class Interface : UnityEngine.MonoBehaviour
{
    public int state = 0;
    /// <summary>
    /// Stays -1 until the first matching event arrives.
    /// </summary>
    public int oldstate = -1;
    public string self = null;
    public static void Add (UnityEngine.GameObject go, string pself)
    {
        Add(go, pself, 0);
    }
    
    public static void Add (UnityEngine.GameObject go, string pself, int pstate)
    {
        Interface interf = ((Interface)(go.GetComponent(typeof(Interface))));
        // A component that already exists keeps its self and state, and only a warning is logged.
        if (!interf)
        {
            interf = ((Interface)(go.AddComponent(typeof(Interface))));
            interf.self = pself;
            interf.state = pstate;
        }
        else
        {
            UnityEngine.Debug.LogWarning(GlSingleton.I().DateTimeStr() + "Interface on GO " + go.name + " already exist");
        }
    }
    
    public static bool CheckActive (UnityEngine.GameObject go)
    {
        // Cont is checked first so GetBoolean is read only when the key exists; a busy flag makes
        // every button inactive.
        if (GlSingleton.I().Cont("ButtonsBusy") && GlSingleton.I().GetBoolean("ButtonsBusy"))
        {
            return false;
        }
        Interface tint = ((Interface)(go.GetComponent(typeof(Interface))));
        // Objects without the component count as inactive.
        if (((bool)tint) && (tint.state == 1))
        {
            return true;
        }
        return false;
    }
    
    public void OnEnable ()
    {
        Msg.AddListener("InterfaceEvent", new MsgDelegate3(InterfaceEvent));
    }
    
    public void OnDisable ()
    {
        Msg.RemoveListener("InterfaceEvent", new MsgDelegate3(InterfaceEvent));
    }
    
    public void InterfaceEvent (object src, object dst, object st)
    {
        this.DoInterfaceEvent(((string)(Boo.Lang.Runtime.RuntimeServices.Coerce(src, typeof(string)))), ((string)(Boo.Lang.Runtime.RuntimeServices.Coerce(dst, typeof(string)))), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(st));
    }
    
    public void DoInterfaceEvent (string src, string dst, int st)
    {
        // Events meant for other names are ignored, so one broadcast reaches only the matching
        // instances.
        if ((dst as string) == self)
        {
            oldstate = state;
            state = st;
            Msg.Call(((UnityEngine.GameObject)(gameObject)), "InterfaceState", st);
        }
    }
    
    public void Main ()
    {
    }
}
