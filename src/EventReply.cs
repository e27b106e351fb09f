/// <summary>
/// Component whose Start, Update and Main methods are all empty.
/// </summary>
[System.Serializable]
public class EventReply : UnityEngine.MonoBehaviour
{
    public void Start ()
    {
    }
    
    public void Update ()
    {
    }
    
    public void Main ()
    {
    }
}
