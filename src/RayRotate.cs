/*
 * Spins the object about its local Y axis at rotateSpeed degrees per second.
 */
using UnityEngine;
 [System.Serializable]
 public class RayRotate : MonoBehaviour
 {
  public float rotateSpeed = 8;
 public void Start () {
	}
 
 public void Update () {
	
	
	transform.Rotate(0, Time.deltaTime * rotateSpeed, 0);
	}
 
 public void Main (){}
 } 
