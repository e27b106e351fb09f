/*
 * A game clock driven by messages: listeners registered while enabled start, stop, reset and set
 * gametime, and Update adds the frame time while timeenable is true. In match-3 levels that have a
 * LevelTime, Update also broadcasts the elapsed share as "SetTime" each frame. Getters expose the
 * time as seconds, a rounded integer, a percentage or "mm:ss" text.
 */
using UnityEngine;
	
	[System.Serializable]
	public class TimeManager:MonoBehaviour{
		public float gametime;
		public bool timeenable;
		public TimeManager() {
			gametime = 0;
			timeenable = false;
		}
		public void  OnEnable (){
			Msg.AddListener("TimeStartNew", new MsgDelegate(TimeStartNew)); 
			Msg.AddListener("TimeStart", new MsgDelegate(TimeStart)); 
			Msg.AddListener("TimeStop", new MsgDelegate(TimeStop)); 
			Msg.AddListener("TimeReset", new MsgDelegate(TimeReset)); 
			Msg.AddListener("TimeSet", new MsgDelegate1(TimeSet)); 
			Msg.AddListener("TimeSetMax", new MsgDelegate(TimeSetMax));
		}
		public void  OnDisable (){
			Msg.RemoveListener("TimeStop", new MsgDelegate(TimeStop)); 
			Msg.RemoveListener("TimeStart", new MsgDelegate(TimeStart)); 
			Msg.RemoveListener("TimeStartNew", new MsgDelegate(TimeStartNew));
			Msg.RemoveListener("TimeReset", new MsgDelegate(TimeReset));  
			Msg.RemoveListener("TimeSet", new MsgDelegate1(TimeSet)); 
			Msg.RemoveListener("TimeSetMax", new MsgDelegate(TimeSetMax));
		}
		/// <summary>
		/// Unlike TimeStart, this starts the clock without checking menus or cheat mode.
		/// </summary>
		public void  TimeStartNew (){
			gametime = 0;
			timeenable = true;
		}
		public void  TimeReset (){
			gametime = 0;
		}
		public void  TimeStart (){
			MenuManager menuman = GlSingleton.I().Get("MenuManager") as MenuManager;
			// Starts only during GamePlay, when CheatMode is not 2, neither MenuAbort nor MenuHelp
			// is the active modal and no tips are showing; otherwise the clock stays as it was.
			if((menuman.CheckActiveMain("GamePlay"))&&(GlSingleton.I().GetInt("CheatMode")!=2)&&(!menuman.CheckActiveModal("MenuAbort"))&&(!menuman.CheckActiveModal("MenuHelp"))&&(!GlSingleton.I().GetBoolean("ShowingTips"))){
				timeenable = true;
				if(Stat.isLog)Debug.Log("TimeManager time started");
			}
		}
		public void  TimeStop (){
			if((GlSingleton.I().Get("MenuManager") as MenuManager).CheckActiveMain("GamePlay"))
			{
				timeenable = false;
				if(Stat.isLog)Debug.Log("TimeManager time stoped");
			}
		}
		public void  TimeSet ( object  tm  ){
			// Convert.ToSingle accepts any numeric value or numeric string, and a null gives 0.
			gametime = System.Convert.ToSingle(tm);
		}
		public void  TimeSetMax (){
			gametime = 0;
			(GlSingleton.I().Get("SoundUtils") as SoundUtils).PlaySound(null, "MDMaxSound");
		}
		public float  GetTime (){
			return gametime;
		}
		public int  GetTimeInt (){
			return Mathf.RoundToInt(gametime);
		}
		public float  GetTimePercent (){
			if((GlSingleton.I().Cont("ConfigMatch3"))&&(GlSingleton.I().Cont("LevelTime"))){
				int sec = GlSingleton.I().GetInt("LevelTime");
				// Example: 30 seconds elapsed of a 120-second LevelTime gives 25.
				float percent = gametime*100/sec;
				return percent;
			}else return 0;
		}
		public string  GetTimeStr (){
			string time = null;
			int sec;
			sec = Mathf.RoundToInt(gametime);
			// Minutes are not capped: 3725.4 seconds rounds to 3725 and shows "62:05".
			int min = sec/60;
			int isec = sec%60;
			time = string.Format("{0:D2}:{1:D2}", min, isec);
			return time;
		}
		public string  GetTimeStr ( float _time ){
			string time = null;
			int sec;
			sec = Mathf.RoundToInt(_time);
			int min = sec/60;
			int isec = sec%60;
			time = string.Format("{0:D2}:{1:D2}", min, isec);
			return time;
		}
		public void  Update (){
			if(timeenable){
				// Time.deltaTime follows Time.timeScale, so the clock slows or pauses with it.
				gametime += Time.deltaTime;
				if((GlSingleton.I().Cont("ConfigMatch3"))&&(GlSingleton.I().Cont("LevelTime"))){
					int sec = GlSingleton.I().GetInt("LevelTime");
					float percent = gametime*100/sec;
					Msg.Call("SetTime", percent);
				}
			}
		}
	}
