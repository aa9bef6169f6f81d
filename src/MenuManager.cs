/*
 * Runs the main menu: it shows saved cash, requests ads, keeps the menu music alive across scene
 * loads, and handles the play, training, settings, link and exit buttons. Play and Training store
 * the "Level" PlayerPrefs string that gameplay code branches on, then load the next scene after a
 * cached delay. The audio toggles flip mixer parameters between two fixed values. Cash purchases
 * reach Update_Cash through the static cashBundlesManager delegate, which is subscribed in Start
 * and removed when leaving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Collections;

public class MenuManager : MonoBehaviour {
	
	public Image Music_BTN_Image_Component;
	public Image Sound_BTN_Image_Component;
	public Sprite On_BTN_Image;
	public Sprite Off_BTN_Image;
	public string moreAppsLink;
	public string rateUSLink;
	public GameObject loading;
	public GameObject settingDialogue;
	public AudioMixer audioMixer;
	public AudioSource button_Click;
	public AudioSource menu_Music;
	public AudioSource coin_Adding_Sound;
	public Text playerCash;
	/// <summary>
	/// Seconds to wait behind the loading screen before a scene load. Start wraps it once into wfs,
	/// so every load reuses the same WaitForSeconds.
	/// </summary>
	public int nextSceneTime;
	WaitForSeconds wfs;
	int cash;
	int temp_Cash;
	int add_Cash;

	void Start () {
		playerCash.text = PlayerPrefs.GetInt ("PlayerCash").ToString ();
		wfs = new WaitForSeconds (nextSceneTime);
		Time.timeScale = 1;
		// Keeps the music object alive through scene loads, so it plays on in later menus until
		// something destroys it.
		DontDestroyOnLoad (menu_Music);
		cashBundlesManager.cash_Animation_Delegate += new cashBundlesManager.noParUpdateCashDelegate (Update_Cash);

		GVAdsManager.instance.RequestInterstitial ();
		GVAdsManager.instance.RequestRewardedVideo ();
	}

	public void Next_Scene()
	{
		GVAdsManager.instance.showChartboostInterstitial (GVAdsManager.GVCBLocation.PlayBtn);
		GVAnalyticsManager.instance.LogEvent (GVAnalyticsManager.GVAnalyticsEvent.PlayBtn);
		button_Click.Play ();
		// Any value other than "Training" sends PlayerLogic down its normal-level branch.
		PlayerPrefs.SetString ("Level", "No Training");
		StartCoroutine (Wait_For_Next_Scene ("CharacterSelection"));
		cashBundlesManager.cash_Animation_Delegate -= new cashBundlesManager.noParUpdateCashDelegate (Update_Cash);
	}

	public void Training_Scene()
	{
		button_Click.Play ();
		PlayerPrefs.SetString ("Level", "Training");
		// Training goes straight to GamePlay and skips the level screen, so the object tagged
		// "Menu" is destroyed here instead.
		Destroy (GameObject.FindGameObjectWithTag ("Menu"));

		StartCoroutine (Wait_For_Next_Scene ("GamePlay"));
		cashBundlesManager.cash_Animation_Delegate -= new cashBundlesManager.noParUpdateCashDelegate (Update_Cash);
	}

	public void Open_More_Apps_Link()
	{
		button_Click.Play ();
		GVAnalyticsManager.instance.LogEvent (GVAnalyticsManager.GVAnalyticsEvent.MoreGamesBtn);
		Application.OpenURL (moreAppsLink);
	}

	public void Open_Rate_Us_Link()
	{
		button_Click.Play ();
		GVAnalyticsManager.instance.LogEvent (GVAnalyticsManager.GVAnalyticsEvent.RateUsYes);
		Application.OpenURL (rateUSLink);
	}

	public void Exit()
	{
		GVAnalyticsManager.instance.LogEvent (GVAnalyticsManager.GVAnalyticsEvent.ExitBtn);
		Application.Quit ();
	}

	public void Settings()
	{
		button_Click.Play ();
		GVAdsManager.instance.ShowInterstitial ();
		GVAnalyticsManager.instance.LogEvent (GVAnalyticsManager.GVAnalyticsEvent.SettingsBtn);
		settingDialogue.SetActive (true);
	}

	IEnumerator Wait_For_Next_Scene (string sceneName)
	{
		loading.SetActive (true);
		yield return wfs;
		SceneManager.LoadScene (sceneName);
	}


	public void Sound_Fx_On_Off()
	{
		// Toggles between exactly two values: 2 becomes -88 and -88 becomes 2. The float is
		// truncated to int first, so -88.5 still matches -88, and any other value leaves both the
		// mixer and the icon unchanged.
		float FX_Volume = 0;
		audioMixer.GetFloat ("vFX", out FX_Volume);
		if ((int)FX_Volume == 2) {
			audioMixer.SetFloat ("vFX", -88);
			Sound_BTN_Image_Component.sprite = Off_BTN_Image;
		} else if ((int)FX_Volume == -88) {
			audioMixer.SetFloat ("vFX", 2);
			Sound_BTN_Image_Component.sprite = On_BTN_Image;
		}
	}

	/// <summary>
	/// Same two-value toggle for the "vM" parameter, between -8 and -88.
	/// </summary>
	public void Music_Fx_Off()
	{
		float M_Volume = 0;
		audioMixer.GetFloat ("vM", out M_Volume);
		if ((int)M_Volume == -8) {
			audioMixer.SetFloat ("vM", -88);
			Music_BTN_Image_Component.sprite = Off_BTN_Image;
		} else if ((int)M_Volume == -88) {
			audioMixer.SetFloat ("vM", -8);
			Music_BTN_Image_Component.sprite = On_BTN_Image;
		}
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
		Debug.Log ("Cash: "+cash);
		Debug.Log ("Temp_Cash: " + temp_Cash);
		StartCoroutine (Cash_Animation (time));
	}

	/// <summary>
	/// Same count-up as the level screen uses. With 200 stored and 20 added, the text goes 185,
	/// 190, 195, 200.
	/// </summary>
	IEnumerator Cash_Animation(float time)
	{
		Time.timeScale = 1;
		yield return new WaitForSeconds (time);
		cashBundlesManager.instance.canvasGameobject.transform.GetChild (0).gameObject.SetActive (false);
		Time.timeScale = 1;
		add_Cash = Mathf.Abs (cash - temp_Cash);
		while (add_Cash != temp_Cash + Mathf.Abs (cash - temp_Cash)) {
			Debug.Log ("Add Cash: "+add_Cash);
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

	public void Disable_GameObject(GameObject gb)
	{
		button_Click.Play ();
		gb.SetActive (false);
	}

	public void Enable_GameObject(GameObject gb)
	{
		button_Click.Play ();

		// Only a panel tagged "Exit" shows an interstitial before it opens.
		if (gb.tag == "Exit") {
			GVAdsManager.instance.ShowInterstitial ();
		}

		if (AudioListener.pause) {
			AudioListener.pause = false;
		}
			
		gb.SetActive (true);
	}
}
