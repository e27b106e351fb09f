/*
 * Acts as a story "next" button: a click or Enter/Return calls ConfigStory.Change on the MenuStory
 * object when the button is active and StoryButtonsBusy is false, then sets that flag.
 * InterfaceState messages add or remove its MeshCollider.
 */
using UnityEngine;
[System.Serializable]
public class StoryNext : MonoBehaviour {

 public void OnEnable()
 {Msg.AddListener(gameObject, "InterfaceState", InterfaceState);}
 
 public void OnDisable()
 {Msg.RemoveListener(gameObject, "InterfaceState", InterfaceState);}
 
 public void InterfaceState(object st)
 {Component col = gameObject.GetComponent(typeof(MeshCollider));
  // A state of 0 removes the collider so the button cannot be clicked; any other state restores
  // the collider if it is absent.
  if(object.Equals(st, 0)) {if(col) Destroy(col);}
  else if(!col) gameObject.AddComponent(typeof(MeshCollider));}
   
 public void Action()
 {Component col = gameObject.GetComponent(typeof(MeshCollider));
 // The collider is removed on every call, even when the click is then ignored.
 if(col) Destroy(col);
 
 //Взаимодействие только с кнопкой активной в данный момент, и кнопки не заняты выполнением своей функции
 if(Interface.CheckActive(gameObject) && !GlSingleton.I().GetBoolean("StoryButtonsBusy"))
 {GlSingleton.I().Set("StoryButtonsBusy", true); 
  SoundUtils sndu = GlSingleton.I().Get("SoundUtils") as SoundUtils;
  sndu.PlaySound(gameObject, "ButtonClickSound");
  GameObject msnex = GameObject.Find("MenuStory"); //Без игрового намера!!!
  ConfigStory csns = (ConfigStory) msnex.GetComponent(typeof(ConfigStory));
  csns.Change();
  if(Stat.isLog) Debug.Log("StoryNext click occured");}}
 
 public void Update()
	{if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
	{Action();} }
	
 public void OnMouseDown(){Action();}
	
 public void Main () {}
 
} 
