/*
 * Runs a stump screen with a close button and twelve character figures whose visibility follows
 * the player's "Story" stump table. Start finds the objects, wires the close border, flips the
 * close controls, clears the table when the last Story level is 1, registers the figures as
 * "StumpPersons" and shows the saved set. Messages then drive it: AddPerson and DelPerson change
 * one figure and its saved flag, ShowPersons rebuilds from the table, and ShowPersonsComplete
 * shows all twelve. While persblink is on, inactive figures pulse, and persblinkhash keeps one
 * blink per figure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ConfigStump : MonoBehaviour
{	
	/// <summary>
	/// Seconds per fade leg of a blink; each wait adds 0.1 s so the tween finishes first.
	/// </summary>
	public float blinktime = 1.5f;
	/// <summary>
	/// Peak alpha an inactive figure reaches mid-blink.
	/// </summary>
	public float blinkalpha = 0.4f;
	
    private GameObject clbut;
    private GameObject clbrd;
	
	private GameObject[] persons=new GameObject[12];
	public bool[] persactive=new bool[12];
	public bool persblink=false;
	/// <summary>
	/// Keys are the figures currently inside PersBlinkOne; the stored value is not read.
	/// </summary>
	private Hashtable persblinkhash=new Hashtable();
	
	public void Start()
	{
		clbrd=GameObject.Find("Background_14_Stump/Border_Close");
		Button_MouseOverEx bmb;
		bmb=clbrd.AddComponent("Button_MouseOverEx") as Button_MouseOverEx;
		bmb.scaleObjects.Add(clbrd);
        clbut = GameObject.Find("Background_14_Stump/Button_Close");
		bmb.scaleObjects.Add(clbut);
		clbrd.AddComponent("Button_CloseStump");
		
		SwitchStumpClose();
		
		
		string digit=null;
		
		int storylast=GlSingleton.I().Player().GetLastLevel("Story");
		for(int i=0;i<12;i++)
		{
		  // "D2" pads to two digits, so i=0 finds "Pers01" and i=11 finds "Pers12".
		  digit=(i+1).ToString("D2");
          persons[i]=GameObject.Find("Background_14_Stump/Pers"+digit);
		  persactive[i]=false;
		  if(storylast==1) GlSingleton.I().Player().SetStumpTable("Story",i,false);
		}
		GlSingleton.I().Reg("StumpPersons",persons );
	  ShowPersons();	
	}
	
	public void OnEnable()
	{
    Msg.AddListener("SwitchStumpClose",SwitchStumpClose );
	Msg.AddListener("AddPerson",AddPerson );
	Msg.AddListener("DelPerson",DelPerson );
	Msg.AddListener("ShowPersons",ShowPersons );
	Msg.AddListener("SwitchPersBlink",SwitchPersBlink );
	Msg.AddListener("HideAllPersons",HideAllPersons );
	
	Msg.AddListener("ShowPersonsComplete",ShowPersonsComplete);
	}
	
	public void OnDisable()
	{
	Msg.RemoveListener("AddPerson",AddPerson );
	Msg.RemoveListener("DelPerson",DelPerson );
	Msg.RemoveListener("ShowPersons",ShowPersons );
	Msg.RemoveListener("SwitchPersBlink",SwitchPersBlink );
	Msg.RemoveListener("HideAllPersons",HideAllPersons );
    Msg.RemoveListener("SwitchStumpClose",SwitchStumpClose );
	
	Msg.RemoveListener("ShowPersonsComplete",ShowPersonsComplete);
	}
	
	
		public void SwitchStumpClose()
	{
	   StartCoroutine(DoSwitchStumpClose());
	}
	
	
	public IEnumerator DoSwitchStumpClose()
	{
      MeshCollider meshcol=null;
    // When the border is about to reappear, its MeshCollider is removed, and it gets a new one
    // only after the 0.5 s fade-in.
    if(!clbrd.active){ 
      meshcol=clbrd.GetComponent("MeshCollider") as MeshCollider;
      if(meshcol) Destroy(meshcol);
    }
      
      // Both objects flip, so they stay in step only if their states start equal.
      clbut.active=!clbut.active;
      clbrd.active=!clbrd.active;
      if(clbrd.active==true )
      {
      iTween.fadeFrom(clbrd, new Hashtable(){{"time",0.5f},{"alpha",0.0f}});
      iTween.fadeFrom(clbut, new Hashtable(){{"time",0.5f},{"alpha",0.0f}});
      
	  yield return new WaitForSeconds(0.5f);  
      meshcol=clbrd.GetComponent("MeshCollider") as MeshCollider;
      if(!meshcol) meshcol=clbrd.AddComponent("MeshCollider") as MeshCollider;
      }
      
    }
	
	
	
	public void SwitchPersBlink()
	{
	   StartCoroutine(DoSwitchPersBlink());
	}
	
	public IEnumerator DoSwitchPersBlink()
	{

     // Each call toggles; turning blink off fades every inactive figure to zero, then deactivates
     // those still inactive after blinktime+0.1 s.
     persblink=!persblink;
     
     if(persblink==false)
     {
       for(int i=0;i<12;i++)
	   {
		  if(!persactive[i]) 
		  {
		  StartCoroutine(FadeOff(persons[i]));
		  }
	   }
       yield return new WaitForSeconds(blinktime+0.1f);
       
       for(int i=0;i<12;i++)
	   {
		  if(!persactive[i]) 
		  {
		  persons[i].active=false;
	      }
	   }
     }	   
	}
	
	
	
	public IEnumerator FadeOff(GameObject go)
	{
	  // One frame passes between stopping old tweens and starting the fade.
	  iTween.stop(go);
	  yield return null;
	  iTween.fadeTo(go, new Hashtable(){{"time",blinktime},{"alpha",0.0f}});
    }
	
	//-----------------------------
	
	public void HideAllPersons()
	{
	   StartCoroutine(DoHideAllPersons());
	}
	
	public IEnumerator DoHideAllPersons()
	{
    for(int i=0;i<12;i++)
	{
	 	iTween.stop(persons[i]);
		// Yields a frame per figure, so hiding all twelve spans twelve frames.
		yield return null;
		persons[i].active=false;
	}
	
	
	}
	
	//--------------------------- 
	
	public void AddPerson(object num)
	{
	   // The payload is a boxed int; null or any non-int falls back to 0, the first figure.
	   StartCoroutine(DoAddPerson(num as System.Int32? ?? default(System.Int32)));
	}
	
	public void DelPerson(object num)
	{
	   StartCoroutine(DoDelPerson(num as System.Int32? ?? default(System.Int32)));
	}
	
	public IEnumerator DoAddPerson(int num)
	{
     persactive[num]=true;
	 GlSingleton.I().Player().SetStumpTable("Story",num,true);
      yield return (GlSingleton.I().Get("FaderShower") as FaderShower).StartCoroutine
	 ( (	GlSingleton.I().Get("FaderShower") as FaderShower).ActShow(persons[num],1f,1f));
	}
	
	public IEnumerator DoDelPerson(int num)
	{
	 persactive[num]=false;
	 GlSingleton.I().Player().SetStumpTable("Story",num,false);
	 yield return (GlSingleton.I().Get("FaderShower") as FaderShower ).StartCoroutine
	 ( (	GlSingleton.I().Get("FaderShower") as FaderShower).ActFade(persons[num],1f,1f));
	}
	
	//---------------------------------------
	
	public void ShowPersons()
	{
	  DoShowPersons();	
	}
	
	
	public void DoShowPersons()
	{
	  
	  Hashtable iht=GlSingleton.I().Player().GetStumpTable("Story");
	  
	  string digit=null;
	  for(int i=0;i<12;i++)
	  {
		  digit=i.ToString();
		  // Saved keys are index strings "0" to "11"; a missing key or non-bool value counts as
		  // inactive.
		  if(iht!=null && iht.Contains(digit)) persactive[i]=((iht[digit])as bool? ?? default(bool));
		  else persactive[i]=false;
		  
		  if(persactive[i]) 
		  {(GlSingleton.I().Get("FaderShower") as FaderShower ).StartCoroutine
	 ( (	GlSingleton.I().Get("FaderShower") as FaderShower).ActShow(persons[i],1f,1f));
		  }
		  else
		  {(GlSingleton.I().Get("FaderShower") as FaderShower ).QuickFade(persons[i]);
		   persons[i].active=false;
		  }
	  }
	  
	  
	}
	
	public void ShowPersonsComplete()
	{
	  DoShowPersonsComplete();
	}	
	
	public void DoShowPersonsComplete()
	{
	  Hashtable iht=GlSingleton.I().Player().GetStumpTable("Story");
	  
	  string digit=null;
	  int counter=0;
	  for(int i=0;i<12;i++)
	  {
		  digit=i.ToString();
		  if(iht!=null&& iht.Contains(digit)) persactive[i]=((iht[digit])as bool? ?? default(bool));
		  else persactive[i]=false;
		  
		  // Counts the figures saved as active before forcing all of them active; fewer than 12
		  // logs a warning.
		  if(persactive[i])  counter++;
		  persactive[i]=true;
		  (GlSingleton.I().Get("FaderShower") as FaderShower ).StartCoroutine
	      ( (	GlSingleton.I().Get("FaderShower") as FaderShower).ActShow(persons[i],1f,0.4f));
	      
	  }
	  if(counter!=12) Debug.LogWarning("Incomplete set of persons released in the outro!");
	  
	  
	  
	}


	public void Update()
	{
     PersBlink();	
	}
	
	
	/// <summary>
	/// Pulses one inactive figure: stop its tweens, wait 0.3 s, fade up to blinkalpha, then back to
	/// 0. If the figure became active at any check, the figure is unregistered and left alone. A
	/// call for a figure already in persblinkhash does nothing.
	/// </summary>
	public IEnumerator PersBlinkOne(GameObject person)
	{
	 if(!persblinkhash.Contains(person)) 
	 {persblinkhash.Add(person,1);   
	 iTween.stop(person);
	 float myfloat;
	 myfloat=0.3f;
	 yield return new WaitForSeconds(myfloat);
	 if(IsPersActive(person)){persblinkhash.Remove(person); yield break;}
	 
     person.active=true;
	 iTween.fadeTo(person, new Hashtable(){{"time",blinktime},{"alpha",blinkalpha}});
	 yield return new WaitForSeconds(blinktime+0.1f);
	 if(IsPersActive(person)){persblinkhash.Remove(person); yield break;}
     iTween.fadeTo(person, new Hashtable(){{"time",blinktime},{"alpha",0.0f}});
	 yield return new WaitForSeconds(blinktime+0.1f);
	 if(!IsPersActive(person)) person.active=false;
	 persblinkhash.Remove(person);
	 }
	}
	
	private bool IsPersActive(GameObject go)
	{
	  // IndexOf gives -1 for an object not in persons, which counts as inactive.
	  int i=System.Array.IndexOf(persons,go);
	  return i>=0 && persactive[i];
	}
	
	public void PersBlink()
	{
	  // Starts a coroutine per inactive figure every frame; those already blinking end at once.
	  if(persblink)
      {
	  for(int i=0;i<12;i++)
	  {
		  if(!persactive[i])
		  {
		  StartCoroutine(PersBlinkOne(persons[i]));
          }
	  }
	  }
	}
	
	
	
   public void Main(){}	
}
