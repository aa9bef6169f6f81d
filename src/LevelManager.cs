/*
 * Runs the level-select screen. Per-level unlock flags in PlayerPrefs decide which level buttons
 * are locked, the chosen level is saved, and the GamePlay or CharacterSelection scene is loaded.
 * Rewarded videos unlock either the next locked level or a given index, saving the flag and
 * updating the button at once. Purchased cash arrives through the static
 * cashBundlesManager.cash_Animation_Delegate, which Start subscribes to and each scene-leaving
 * method removes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LevelManager : MonoBehaviour {

	/// <summary>
	/// Index i is level i, matching the "UnlockLevel"+i keys and the same index in
	/// selectionOutLine. Child 1 of each button is the lock overlay that the unlock code shows or
	/// hides.
	/// </summary>
	public GameObject[] levelBTN;
	public GameObject[] selectionOutLine;

	public GameObject loading;

	public GameObject level_Unlocked_Dialogue;
	public GameObject confirmation_Dialogue;

	public Text playerCash;

	public AudioSource button_Click;
	public AudioSource coin_Adding_Sound;
	GameObject menuMusic;
	int cash;
	int temp_Cash;
	int add_Cash;
	/// <summary>
	/// Set by a rewarded-video callback so that one ad unlocks at most one level, even if the
	/// callback fires more than once.
	/// </summary>
	bool once;

	void Start () {

		playerCash.text = PlayerPrefs.GetInt ("PlayerCash").ToString ();
		Initialize_Levels ();
		cashBundlesManager.cash_Animation_Delegate += new cashBundlesManager.noParUpdateCashDelegate (Update_Cash);
	}

	void Initialize_Levels ()
	{
		// Level 0 is forced unlocked on every start, so at least one level is always playable.
		// Locked buttons are made non-interactable, while unlocked ones keep their existing
		// interactable setting.
		PlayerPrefs.SetInt ("UnlockLevel0", 1);
		for (int i = 0; i < levelBTN.Length; i++) {
			if (PlayerPrefs.GetInt ("UnlockLevel" + i.ToString ()) == 1) {
				levelBTN [i].transform.GetChild (1).gameObject.SetActive (false);
			} else {
				levelBTN [i].GetComponent<Button> ().interactable = false;
				levelBTN [i].transform.GetChild (1).gameObject.SetActive (true);
			}
		}

		if(!menuMusic)
		{
			
			menuMusic = GameObject.FindGameObjectWithTag("Menu");
		}

		Selection_Outline_Disable ();
	}

	/// <summary>
	/// Unlocks only the lowest-index locked level and then stops. With levels 0–2 unlocked it
	/// unlocks level 3, and if every level is already unlocked it does nothing.
	/// </summary>
	void Unlock_Level()
	{
		for (int i = 0; i < levelBTN.Length; i++) {
			if (PlayerPrefs.GetInt ("UnlockLevel" + i.ToString ()) != 1) {
				PlayerPrefs.SetInt ("UnlockLevel" + i.ToString (), 1);
				Debug.Log ("Level Unlocked: "+ i);
				levelBTN [i].transform.GetChild(1).gameObject.SetActive (false);
				levelBTN [i].GetComponent<Button> ().interactable = true;
				break;
			}
		}
	}
	void UnlockCustomLevel(int levelNum)
	{
		PlayerPrefs.SetInt("UnlockLevel" + levelNum, 1);
		levelBTN[levelNum].transform.GetChild(1).gameObject.SetActive(false);
		levelBTN[levelNum].GetComponent<Button>().interactable = true;
	}

	public void Level_Selected(int levelNum)
	{
		button_Click.Play ();

		// LevelSelected is saved only for unlocked levels, so Next_Scene loads a level that was
		// unlocked when it was chosen.
		if (PlayerPrefs.GetInt ("UnlockLevel" + levelNum) == 1) {
			PlayerPrefs.SetInt ("LevelSelected", levelNum);
			Selection_Outline_Disable ();
			selectionOutLine [levelNum].SetActive (true);

		} else if (PlayerPrefs.GetInt ("UnlockLevel" + levelNum) == 0) {
			Debug.Log ("Please finish previous levels!!!");
		}
	}

	public void Next_Scene()
	{
		loading.SetActive (true);
		GVAnalyticsManager.instance.LogEvent (GVAnalyticsManager.GVAnalyticsEvent.LevelPlay, PlayerPrefs.GetInt ("LevelSelected") + 1);
		button_Click.Play ();

		if (!menuMusic) {

			menuMusic = GameObject.FindGameObjectWithTag ("Menu");
		}

		Destroy (menuMusic);
		// Removed before loading so the static delegate stops calling into this object once its
		// scene is gone.
		cashBundlesManager.cash_Animation_Delegate -= new cashBundlesManager.noParUpdateCashDelegate (Update_Cash);
		SceneManager.LoadScene ("GamePlay");
	}

	void Selection_Outline_Disable()
	{
		for(int i = 0; i < selectionOutLine.Length; i++)
		{
			selectionOutLine [i].SetActive (false);
		}
	}

	public void BackButton()
	{
		button_Click.Play ();
		loading.SetActive (true);
		cashBundlesManager.cash_Animation_Delegate -= new cashBundlesManager.noParUpdateCashDelegate (Update_Cash);
		SceneManager.LoadScene ("CharacterSelection");
	}

	public void Open_More_Cash_Dialogue()
	{
		cashBundlesManager.instance.canvasGameobject.transform.GetChild (0).gameObject.SetActive (true);
	}

	public void Open_One_Video_Dialogue()
	{
		cashBundlesManager.instance.watch_Video_Confirmation_Dialogue.SetActive (true);
	}


	public void Update_Cash(int addCash, float time)
	{
		Time.timeScale = 1;
		cash = PlayerPrefs.GetInt ("PlayerCash");
		temp_Cash = addCash;
		StartCoroutine (Cash_Animation (time));
	}

	/// <summary>
	/// add_Cash starts at |cash - temp_Cash| and rises by 5 until it equals temp_Cash + |cash -
	/// temp_Cash|. With 150 stored and 50 added, the text shows 105, 110 … 150, which is ten steps.
	/// Only the displayed text changes here.
	/// </summary>
	IEnumerator Cash_Animation(float time)
	{
		Time.timeScale = 1;
		yield return new WaitForSeconds (time);
		cashBundlesManager.instance.canvasGameobject.transform.GetChild (0).gameObject.SetActive (false);
		Time.timeScale = 1;
		add_Cash = Mathf.Abs (cash - temp_Cash);
		Debug.Log ("Add Cash: "+ add_Cash);
		while (add_Cash != temp_Cash + Mathf.Abs (cash - temp_Cash)) {
			Time.timeScale = 1;
			yield return new WaitForSeconds (0.00025f);
			if (coin_Adding_Sound) {

				coin_Adding_Sound.Play ();
			}
			add_Cash += 5;
			Time.timeScale = 1;
			playerCash.text = add_Cash.ToString ();

			if (add_Cash == temp_Cash + Mathf.Abs (cash - temp_Cash)) {
				break;
			}
		}
		coin_Adding_Sound.Stop ();

		if (AudioListener.pause) {
			AudioListener.pause = false;
		}

	}

	public void Unlock_All_Levels()
	{
		cashBundlesManager.instance.InAppScript.ButtonCashIAP (4);
	}

	public void Reward_Of_Unlock()
	{
		cashBundlesManager.instance.InAppScript.giveReward_UNLOCKS (1);
	}

	public void Disable_BlackOut()
	{
		cashBundlesManager.instance.InAppScript.blackOut.SetActive (false);
	}

	public void Unlock_One_Level_Rewarded_Video()
	{
		button_Click.Play ();
		once = false;
		// The callback checks only the network string. On completion it unlocks the next locked
		// level, swaps the confirmation dialogue for the unlocked one, and hides that dialogue
		// after 2.5 seconds through Disable_Level_Unlocked.
		GVAdsManager.instance.ShowRewardedVideo (delegate(string network, string callback) {
			if (network.Equals ("incentivized_result_complete") && !once) {
					Unlock_Level();
					level_Unlocked_Dialogue.SetActive (true);
					confirmation_Dialogue.SetActive (false);
					Invoke("Disable_Level_Unlocked", 2.5f);
					once = true;
			}
			return;
		});
	}

	/// <summary>
	/// Same flow as Unlock_One_Level_Rewarded_Video, except it unlocks levelNum directly through
	/// UnlockCustomLevel, whatever lower levels are still locked.
	/// </summary>
	public void Unlock_Custom_Level_Rewarded_Video(int levelNum)
	{
		button_Click.Play ();
		once = false;
		GVAdsManager.instance.ShowRewardedVideo (delegate(string network, string callback) {
			if (network.Equals ("incentivized_result_complete") && !once) {
				UnlockCustomLevel(levelNum);
				level_Unlocked_Dialogue.SetActive (true);
				confirmation_Dialogue.SetActive (false);
				Invoke("Disable_Level_Unlocked", 2.5f);
				once = true;
			}
			return;
		});
	}

	public void Enable_GameObject (GameObject gb)
	{
		gb.SetActive (true);
	}

	public void Disable_GameObject (GameObject gb)
	{
		gb.SetActive (false);
	}

	void Disable_Level_Unlocked()
	{
		level_Unlocked_Dialogue.SetActive (false);
	}
}
