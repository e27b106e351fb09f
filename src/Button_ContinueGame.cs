/*
 * Opens MenuContinueGame when menuName is the active modal, on click, Escape or Space. Action sets
 * ButtonsBusy and plays a sound. If a Story difficulty is saved, it marks that difficulty and
 * fills the level, episode and score texts on ConfigContinueGame before the window opens.
 */
using UnityEngine;

[System.Serializable]
public class Button_ContinueGame : MonoBehaviour
{
	public string menuName;
	
	private MenuManager mmanager;

	public void Start ()
	{	
		mmanager = (MenuManager)GlSingleton.I().Get("MenuManager");	
	}

	public void Update ()
	{		
		if (mmanager.CheckActiveModal(menuName))
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space)) Action();
	}
	
	public void OnMouseDown ()
	{	
		if (mmanager.CheckActiveModal(menuName)) Action();
	}
	
	public void Action ()
	{		
		if (Interface.CheckActive(this.gameObject))
		{
			GlSingleton gs = GlSingleton.I();
			gs.Set("ButtonsBusy", true);
			
			SoundUtils su = (SoundUtils)GlSingleton.I().Get("SoundUtils");
			su.PlaySound(this.gameObject, "ButtonClickSound");
			
			string difficulty = GlSingleton.I().Player().GetDifficulty("Story");
			// An empty difficulty ends the action here and shows no window.
			if (difficulty != string.Empty)
			{
				ConfigContinueGame cfcg = (ConfigContinueGame)GlSingleton.I().Get("ConfigContinueGame");	
				
				// Any value other than Action lights the Relax marker, so exactly one of the two
				// markers is active.
				if (difficulty == "Action")	
				{
					cfcg.stateAction.active = true;
					cfcg.stateRelax.active  = false;
				}
				else
				{
					cfcg.stateAction.active = false;
					cfcg.stateRelax.active  = true;
				}
				
				int level = GlSingleton.I().Player().GetLastLevel("Story");
				// The episode is derived from the last Story level by ConfigStory.EpisFromLevel,
				// not read from saved data.
				int episode = ((ConfigStory)GlSingleton.I().Get("ConfigStory")).EpisFromLevel(level);
				int score = GlSingleton.I().Player().GetTotalScore("Story");
				
				GlSingleton.I().SetText(cfcg.textLevel, level.ToString());
				GlSingleton.I().SetText(cfcg.textEpisode, episode.ToString());
				GlSingleton.I().SetText(cfcg.textScore, score.ToString());
				
				mmanager.StartCoroutine_Auto(mmanager.ShowWindow1("MenuContinueGame", "MenuConfirmNewGame"));	
			}
		}
	}
	public void Main() {}
}
