/*
 * Raises mouseClick on the linked GlobalIntro when this object's collider is clicked or Space,
 * Return or keypad Enter is pressed; nothing here clears it.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class ClickScript : MonoBehaviour 
{

public GlobalIntro glintro;

public ClickScript (){
}

public void  Update (){
    if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
        glintro.mouseClick = true;
    }
}

public void  OnMouseDown (){
    glintro.mouseClick = true;
}

public void Main (){
}
}
