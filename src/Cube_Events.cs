/// <summary>
/// Spins the cube while the pointer is over it, and stops when the pointer leaves or the button is
/// pressed. A press also clears the rotation's x, y and z parts, and releasing the button starts
/// the spin again. The mouse handlers only set state and start the CubeRotate coroutine, which
/// loops while state is 1.
/// </summary>
[System.Serializable]
public class Cube_Events : UnityEngine.MonoBehaviour
{
    public float speed = 100;
    /// <summary>
    /// 1 keeps the CubeRotate loop running and 0 stops it at its next frame check.
    /// </summary>
    private int state = 0;
    public void Start ()
    {
    }
    
    public void OnMouseEnter ()
    {
        state = 1;
        StartCoroutine_Auto(CubeRotate());
    }
    
    public void OnMouseExit ()
    {
        state = 0;
    }
    
    public void OnMouseDown ()
    {
        // Clears x, then y, then z of the rotation, writing it back after each step, so only w
        // keeps its value.
        int zero = 0;
        UnityEngine.Quaternion rotationX = transform.rotation;
        rotationX.x = zero;
        transform.rotation = rotationX;
        zero = 0;
        UnityEngine.Quaternion rotationY = transform.rotation;
        rotationY.y = zero;
        transform.rotation = rotationY;
        zero = 0;
        UnityEngine.Quaternion rotationZ = transform.rotation;
        rotationZ.z = zero;
        transform.rotation = rotationZ;
        state = 0;
    }
    
    public void OnMouseUp ()
    {
        state = 1;
        StartCoroutine_Auto(CubeRotate());
    }
    
    public System.Collections.IEnumerator CubeRotate ()
    {
        while (state == 1)
        {
            // Angles scale with frame time, for example speed 100 and deltaTime 0.02 give 1, 2 and
            // 4 degrees on x, y and z.
            transform.Rotate(UnityEngine.Time.deltaTime * speed * 0.5F, UnityEngine.Time.deltaTime * speed, UnityEngine.Time.deltaTime * speed * 2);
            yield return null;
        }
    }
    
    public void Main ()
    {
    }
}
