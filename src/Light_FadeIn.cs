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
        // The step scales with frame time, and the last step can overshoot EndingIntensity
        // slightly.
        light.intensity += Time.deltaTime * FadeSpeed;
        if (!(light.intensity < EndingIntensity)) {
            FadeIn = false;
        }
    }
}

public void Main (){
}
}
