/*
 * Chooses between two windows based on the stored story difficulty. With none stored it shows the
 * Action marker, hides the Relax marker and opens "MenuSelectDifficulty". Otherwise it fills the
 * continue-game screen with the matching state marker, the last level, that level's episode and
 * the total score, then opens "MenuContinueGame".
 */
using System;
using UnityEngine;

[Serializable]
public class Button_SelectDifficulty : MonoBehaviour
{
	public void OnMouseDown ()
	{
		Action ();
	}
	
	public void Action ()
	{
		if (Interface.CheckActive (gameObject)) {
			GlSingleton.I().Set ("ButtonsBusy", true);
			((SoundUtils)GlSingleton.I().Get ("SoundUtils")).PlaySound (gameObject, "ButtonClickSound");
			MenuManager menuManager = ((MenuManager)GlSingleton.I().Get ("MenuManager"));
			String difficulty = GlSingleton.I().Player().GetDifficulty ("Story");
			if (difficulty == "") {
				// Stores the same empty value that was just read, so the choice stays unset until
				// a difficulty type button stores one.
				GlSingleton.I().Player().SetDifficulty ("Story", "");
				GameObject diam = null;
				diam = GlSingleton.I().GetGO ("DifficultyDiam_Action") as GameObject;
				diam.active = true;
				diam = GlSingleton.I().GetGO ("DifficultyDiam_Relax") as GameObject;
				diam.active = false;
				menuManager.StartCoroutine_Auto (menuManager.ShowWindow ("MenuSelectDifficulty"));
			} else {
				ConfigContinueGame configContinueGame = ((ConfigContinueGame)GlSingleton.I().Get ("ConfigContinueGame"));
				if (difficulty == "Action") {
					configContinueGame.stateAction.active = true;
					configContinueGame.stateRelax.active = false;
				} else {
					configContinueGame.stateAction.active = false;
					configContinueGame.stateRelax.active = true;
				}
				int level = GlSingleton.I().Player().GetLastLevel ("Story");
				int episode = ((ConfigStory)GlSingleton.I().Get ("ConfigStory")).EpisFromLevel (level);
				int score = GlSingleton.I().Player().GetTotalScore ("Story");
				GlSingleton.I().SetText (configContinueGame.textLevel, level.ToString ());
				GlSingleton.I().SetText (configContinueGame.textEpisode, episode.ToString ());
				GlSingleton.I().SetText (configContinueGame.textScore, score.ToString ());
				menuManager.StartCoroutine_Auto (menuManager.ShowWindow ("MenuContinueGame"));
			}
		}
	}
	
	public void Main ()
	{
	}

	public Button_SelectDifficulty()
	{
	}
}
