/*
 * Holds the gameplay HUD's objects and, through the static instance set in Awake, lets other
 * scripts show the level won dialogue, with the saved "FinishedTime" as its text, or the level
 * failed dialogue.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gameplay HUD: the buttons and dialogues PlayerLogic shows, and the level won and failed dialogues.
/// </summary>
public class UIManager : MonoBehaviour {

	public static UIManager instance;

	public Animator damageImageAnim;
	public Text current_Medal_Collected_Text;
	public Text finished_Time_Text;
	public GameObject actionBTN;
	public GameObject jumpBTN;
	public GameObject rollBTN;
	public GameObject crouchBTN;
	public GameObject plusMedic_BTN;
	public GameObject refil_Health_Watch_Video_BTN;
	public GameObject congratulationDialogue;
	public GameObject level_Won_Dialogue;
	public GameObject level_Fail_Dialogue;

	void Awake () {
		instance = this;
	}

	public void Level_Won ()
	{
		// GetInt gives 0 when "FinishedTime" was never saved.
		finished_Time_Text.text = PlayerPrefs.GetInt ("FinishedTime").ToString ();
		level_Won_Dialogue.SetActive (true);
	}

	public void Level_Fail ()
	{
		level_Fail_Dialogue.SetActive (true);
	}
}
