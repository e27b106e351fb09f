/*
 * Plays every clip state of this object's Animation in a loop at speed anispeed (default 0.01),
 * starting once in Start and advancing only while visible.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class BackgroundAnimation : MonoBehaviour
{
    public float anispeed;


    public BackgroundAnimation()
    {
        anispeed = 0.01f;
    }

    public void Start()
    {
        animation.playAutomatically = false;
        animation.wrapMode = WrapMode.Loop;
        animation.animateOnlyIfVisible = true;
        foreach (AnimationState state in  animation)
        {
            state.speed = anispeed;
        }

        animation.Play();
    }

    public void Main()
    {
    }
}
