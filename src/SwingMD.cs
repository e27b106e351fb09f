/*
 * Swings the object back and forth about Z with iTween. It is switched by "SwingOn" and "SwingOff"
 * messages whose argument must equal energyID. Each rotateBy, on completion, calls Swing with the
 * next direction, which starts the opposite stroke, so the swing runs until SwingStop cancels the
 * rotate tweens and turns back to the angles saved in Start. Start registers the component in a
 * static table keyed by energyID, and Destruct removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SwingMD : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and created by the first Start; a later component with an existing
    /// energyID is not added, so the first entry stays.
    /// </summary>
    public static Hashtable devices;

    public int energyID;
    public float angleRotate = 0.01f;
    public float swingTime = 1.0f;
    public bool iSwing = false;

    private Vector3 oldAngles;
 
    public void OnEnable()
    {
      // Listeners live only while the component is enabled, so a disabled object ignores both
      // messages.
      Msg.AddListener("SwingOn", new MsgDelegate1(SwingOn));
      Msg.AddListener("SwingOff", new MsgDelegate1(SwingOff));
    }

    public void OnDisable()
    {
      Msg.RemoveListener("SwingOn", new MsgDelegate1(SwingOn));
      Msg.RemoveListener("SwingOff", new MsgDelegate1(SwingOff));
    }

    public void SwingOn(System.Object id)
    {
      if (!iSwing)
      {
         // The message argument is unboxed as int, so it must be a boxed int.
         if ((int)id == this.energyID)
         {
            iSwing = true;
            // The first stroke is half size: from 0 it goes to -a/2, then Swing("left") adds +a
            // and Swing("right") adds -a, so it swings between -a/2 and +a/2 around the start.
            OneRotate(angleRotate * -1 * 0.5f, "left");              
         }
      }
    }

    public void SwingOff(System.Object id)
    {
      if (iSwing)
      {
         if ((int)id == this.energyID)
         {
            iSwing = false;
            SwingStop();              
         }
      }      
    }

    public IEnumerator Destruct()
    {
       devices.Remove(energyID);       
       SwingStop();
       // After 0.02 s, any rotate tween left is stopped and only this component is removed; the
       // GameObject remains.
       yield return new WaitForSeconds(0.02f);
       iTween.stopType(gameObject, "rotate");
       Destroy(this);
       yield break;
    }

    public void Start()
    {
      if (devices == null)
         devices = new Hashtable();
      if (!devices.Contains(energyID))
         devices.Add(energyID, this);
      // Saved before any swing, so SwingStop returns to the starting orientation.
      oldAngles = gameObject.transform.localEulerAngles;
    }

    public void Swing(string direct)
    {
      switch(direct)
      {
      case "right":
        OneRotate(angleRotate * -1, "left");
        break;
      case "left":
        OneRotate(angleRotate, "right");          
        break;
      }
    }

    public void SwingStop()
    { iTween.stopType(gameObject, "rotate");
      Hashtable args = new Boo.Lang.Hash();
      // The return to oldAngles takes 0.01 s in local space, while strokes use isLocal false.
      args.Add("time", 0.01f);
      args.Add("isLocal", true);
      args.Add("rotation", oldAngles);
      args.Add("transition", "linear");
      iTween.rotateTo(gameObject, args);
    }
    
    public void OneRotate(float ang, string nextdirect)
    { 
     Hashtable args = new Boo.Lang.Hash();
     args.Add("time", swingTime);
     args.Add("isLocal", false);
     args.Add("z", ang);
     args.Add("transition", "linear");
     // Chaining through onComplete keeps the swing going; each stroke names the next one.
     args.Add("onComplete", "Swing");
     args.Add("onCompleteParams", nextdirect);
     iTween.rotateBy(gameObject, args);
    }
    public void Main()
    {
    }
}
