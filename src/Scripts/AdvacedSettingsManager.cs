/*
 * Holds four fixed difficulty presets and three sliders that set the waiting time, turn time and
 * turn time delta on the GameManager. Each change handler copies its slider's value into a text
 * label and, truncated to int, into the matching GameManager field. SetPreset only moves the
 * sliders.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvacedSettingsManager : MonoBehaviour {

	public GameManager gameManager;

	public Slider waitingTimeSlider;
	public Slider turnTimeDeltaSlider;
	public Slider turnTimeSlider;

	public Text waitingTimeValue;
	public Text turnTimeDeltaValue;
	public Text turnTimeValue;

	public Preset easy = new Preset();
	public Preset medium = new Preset();
	public Preset hard = new Preset();
	public Preset pro = new Preset();

	// Use this for initialization
	void Awake () {
		//EASY
		easy.waitingTime = 10;
		easy.turnTimeDelta = 1;
		easy.turnTime = 15;

		medium.waitingTime = 5;
		medium.turnTimeDelta = 1;
        medium.turnTime = 10;

        hard.waitingTime = 3;
		hard.turnTimeDelta = 4;
		hard.turnTime = 8;

		pro.waitingTime = 0;
		pro.turnTimeDelta = 2;
		pro.turnTime = 5;

		// Pushes the sliders' starting values to the labels and the GameManager before the medium
		// preset moves the sliders.
		OnWaitingTimeChange();
		OnTurnTimeChange();
		OnTurnTimeDeltaChange();

		SetPreset("medium");
	}

	public void SetPreset(string preset)
	{
		// An unrecognised name keeps this fresh Preset, whose fields are all 0, so each slider is
		// set to 0.
		Preset pr = new Preset();

		switch (preset)
		{
			case "easy":
				pr = easy;
				break;
			case "medium":
				pr = medium;
				break;
			case "hard":
				pr = hard;
				break;
			case "pro":
				pr = pro;
				break;
		}
		waitingTimeSlider.value = pr.waitingTime;
		turnTimeDeltaSlider.value = pr.turnTimeDelta;
		turnTimeSlider.value = pr.turnTime;
	}

	public void OnWaitingTimeChange()
	{
		waitingTimeValue.text = waitingTimeSlider.value.ToString();
		// The cast truncates, so a slider at 7.6 gives 7.
		gameManager.waitingTime = (int)waitingTimeSlider.value;
	}
	public void OnTurnTimeDeltaChange()
	{
		turnTimeDeltaValue.text = turnTimeDeltaSlider.value.ToString();
		gameManager.turnTimeDelta = (int)turnTimeDeltaSlider.value;
	}
	public void OnTurnTimeChange()
	{
		turnTimeValue.text = turnTimeSlider.value.ToString();
		gameManager.turnTime = (int)turnTimeSlider.value;
	}

}

public class Preset
{
	public int waitingTime;
	public int turnTime;
	public int turnTimeDelta;
}
