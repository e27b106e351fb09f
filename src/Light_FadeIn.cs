using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Light_FadeIn : MonoBehaviour 
{


public bool FadeIn;

public float FadeSpeed;

public float EndingIntensity;

public Light_FadeIn (){
    FadeIn = true;
    FadeSpeed = 0.02f;
    EndingIntensity = 0.5f;
}

public void  Start (){
    light.intensity = 0f;
}

public void  Update (){
    if (FadeIn) {
        // The step grows with Time.time, so a light enabled later brightens faster, and the last
        // step can overshoot EndingIntensity.
        light.intensity += Time.time * FadeSpeed;
        if (!(light.intensity < EndingIntensity)) {
            FadeIn = false;
        }
    }
}

public void Main (){
}
}
