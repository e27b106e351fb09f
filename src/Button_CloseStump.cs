/*
 * Closes the stump view on Escape or a click on this object by playing a click sound and sending
 * HideStump.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Button_CloseStump : MonoBehaviour
{

    public Button_CloseStump()
    {
    }

    public void Start()
    {
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            ShowMenu();
    }

    public void OnMouseDown()
    {

        ShowMenu();
    }

    public void ShowMenu()
    {
        // ButtonsBusy is set before acting, so further presses are ignored until other code clears
        // it.
        if ((!GlSingleton.I().GetBoolean("ButtonsBusy")))
        {
            GlSingleton.I().Set("ButtonsBusy", (bool) (true));
            (GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound((GameObject) (gameObject),
                "ButtonClickSound");
            Msg.Call("HideStump");
        }
    }

    public void Main()
    {
    }
}
