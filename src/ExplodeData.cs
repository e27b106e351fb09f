/*
 * Carries an explosion epicentre's weight and distance plus a score number, which the two-argument
 * constructor leaves at 0.
 */
using UnityEngine;

[System.Serializable]
public class ExplodeData {
	public int epicentreWeight;
	public float epicentreDistance;
	public int scoreNumber;
	//----------------
	public ExplodeData(int _epicentreWeight, float _epicentreDistance) {
		epicentreWeight = _epicentreWeight;
		epicentreDistance = _epicentreDistance;
		scoreNumber = 0;
	}
	//----------------
	public ExplodeData(int _epicentreWeight, float _epicentreDistance, int _scoreNumber) {
		epicentreWeight = _epicentreWeight;
		epicentreDistance = _epicentreDistance;
		scoreNumber = _scoreNumber;
	}
}
