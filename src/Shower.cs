/*
 * Sets up the inherited Fader to run from alpha 0 to alpha 1, so the object fades in.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable()]
public class Shower : Fader
{
    public Shower()
    {
        startalpha = 0.0f;
        endalpha = 1.0f;
    }

    // Required by UnityScript converter
    public override void Main ()
    {
    }
}
