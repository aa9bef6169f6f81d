using UnityEngine;

/// <summary>
/// Cash in the main menu and level select: the more-cash and watch-video dialogues, billing, and
/// the delegate whose subscribers count the shown cash up after a reward.
/// </summary>
public class cashBundlesManager : MonoBehaviour {

	public static cashBundlesManager instance;

	public delegate void noParUpdateCashDelegate (int addCash, float time);
	public static noParUpdateCashDelegate cash_Animation_Delegate;

	public GameObject canvasGameobject;
	public GameObject watch_Video_Confirmation_Dialogue;
	public InAppScript InAppScript;
	// A multiple of 5, as the cash count-up steps by 5.
	public int video_Reward_Cash;

	void Awake () {
		instance = this;
	}

	public void Watch_Video_Confirm ()
	{
		watch_Video_Confirmation_Dialogue.SetActive (false);
		GVAdsManager.instance.ShowRewardedVideo (delegate(string network, string callback) {
			if (network.Equals ("incentivized_result_complete")) {
				PlayerPrefs.SetInt ("PlayerCash", PlayerPrefs.GetInt ("PlayerCash") + video_Reward_Cash);
				cash_Animation_Delegate (video_Reward_Cash, 0.5f);
			}
		});
	}
}
