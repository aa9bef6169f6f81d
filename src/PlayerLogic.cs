/*
 * Turns the player's trigger and collision contacts into game-state changes on the GameManager and
 * UIManager singletons. On trigger entry it branches on the "Level" PlayerPrefs string. Normal
 * levels collect medals, set checkpoints and flag swim or prone zones, while training reveals
 * tutorial buttons with a timed highlight. Staying in a "Dead" trigger drains health every physics
 * step through PlayerKill, which queues Level_Failed once health reaches zero. A "Finish" or
 * "Tutorial" collision starts the win sequence, ending in Finish_Level after finishTime seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Invector;
using Invector.vCharacterController.vActions;

public class PlayerLogic : MonoBehaviour {

	public int resetTime;
	public int finishTime;
	bool once;
	public Transform debugTransform;
	GameObject deadZone;

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Dead") {
			UIManager.instance.damageImageAnim.enabled = true;
		}

		if (PlayerPrefs.GetString ("Level") != "Training") {



			if (coll.gameObject.tag == "Medal") {
				
				coll.gameObject.SetActive (false);
				GameManager.instance.medals_Collected++;

				GameManager.instance.medal_Particle_System.transform.position = coll.transform.position;
				GameManager.instance.medal_Particle_System.Play ();
				GameManager.instance.medal_Sound.Play ();

				UIManager.instance.current_Medal_Collected_Text.text = GameManager.instance.medals_Collected.ToString ();
			}

			if (coll.gameObject.tag == "CheckPoint") {
				// The checkpoint's transform becomes the respawn point, and the checkpoint is
				// hidden so it cannot be entered again.
				GameManager.instance.resetPosition = coll.transform;
				GameManager.instance.checkPoint_Particle_System.transform.position = coll.transform.position;
				GameManager.instance.checkPoint_Particle_System.gameObject.SetActive (true);
				GameManager.instance.checkPoint_Particle_System.Play ();
				GameManager.instance.medal_Sound.Play ();
				coll.gameObject.SetActive (false);
				debugTransform = coll.transform;
			}

			if (coll.tag == "Action" || coll.tag == "LadderTrigger") {

				if (coll.GetComponent<vTriggerGenericAction> ()) {

					GameManager.instance.genericAction = coll.GetComponent<vTriggerGenericAction> ();
				}

				UIManager.instance.actionBTN.SetActive (true);
				// Disabling and then re-enabling the Animator restarts the button's animation each
				// time a new action trigger is entered.
				UIManager.instance.actionBTN.GetComponent<Animator>().enabled = false;
				UIManager.instance.actionBTN.GetComponent<Animator> ().enabled = true;
			} 

			// These only set flags. OnTriggerStay reads isSwim and isProne to apply the matching
			// animation layer or gravity change.
			if (coll.tag == "Swiming") {
				GameManager.instance.isSwim = true;
			}

			else if (coll.tag == "Prone") {

				GameManager.instance.isProne = true;
				UIManager.instance.actionBTN.SetActive (true);
			}

			else if (coll.tag == "Action_T") {

				UIManager.instance.actionBTN.SetActive (true);
			}

		} else if (PlayerPrefs.GetString ("Level") == "Training") {

			// Each tutorial tag reveals its button and enables its Animator. Camera_T and Crouch_T
			// also start Wait, which turns the highlight off after 3 seconds.
			switch (coll.tag) {

			case "Jump_T": 
				UIManager.instance.jumpBTN.SetActive (true);
				Animator anim_B = UIManager.instance.jumpBTN.GetComponent<Animator> ();
				anim_B.enabled = true;
				break;
			
				case "Roll_T":
				UIManager.instance.rollBTN.SetActive (true);
				anim_B = UIManager.instance.rollBTN.GetComponent<Animator> ();
				anim_B.enabled = true;
				break;
				
			case "Action":
			case "LadderTrigger":

				if (coll.GetComponent<vTriggerGenericAction> ()) {

					GameManager.instance.genericAction = coll.GetComponent<vTriggerGenericAction> ();
				}

				UIManager.instance.actionBTN.SetActive (true);
				break;

			case "Camera_T":
					
					GameManager.instance.touchPad.gameObject.SetActive (true);
					anim_B = GameManager.instance.touchPad.GetComponent<Animator> ();

					GameObject TB_Camera = GameManager.instance.touchPad.GetComponent<Transform> ().GetChild (0).gameObject;
					TB_Camera.SetActive (true);

					anim_B.enabled = true;
					StartCoroutine (Wait (TB_Camera, anim_B));
					break;

			case "Crouch_T":

					UIManager.instance.crouchBTN.SetActive (true);
					anim_B = UIManager.instance.crouchBTN.GetComponent<Animator> ();
					anim_B.enabled = true;
					StartCoroutine (Wait (null, anim_B));
					break;
			}


				// Checked after the switch because "Prone" has no case of its own there.
				if (coll.tag == "Prone") {

					GameManager.instance.isProne = true;
					UIManager.instance.actionBTN.SetActive (true);
				}
		}

	}

	void OnCollisionEnter (Collision coll)
	{
		// Finish ends a real level: it unlocks the next level and saves the elapsed time truncated
		// to an int, so 83.7 becomes 83. The Tutorial branch below skips both steps.
		if (coll.gameObject.tag == "Finish") {
			
			Debug.Log ("Finish!!!");

			if (coll.transform.GetChild (0).gameObject) {
				coll.transform.GetChild (0).gameObject.SetActive (true);
			}

			GameManager.instance.fireWorks.SetActive (true);

			GameManager.instance.gamePlayMusic.volume = 0.25f;
			GameManager.instance.crowdSound.volume = 0.25f;

			GameManager.instance.Unlock_Next_Level ();

			PlayerPrefs.SetInt ("FinishedTime", (int)GameManager.instance.currentTime);

			GameManager.instance.anim.SetLayerWeight (8, 1);
			Invoke ("Finish_Level", finishTime);
		}

		else if (coll.gameObject.tag == "Tutorial") {

			if (coll.transform.GetChild (0).gameObject) {
				coll.transform.GetChild (0).gameObject.SetActive (true);
			}

			GameManager.instance.fireWorks.SetActive (true);

			GameManager.instance.gamePlayMusic.volume = 0.25f;
			GameManager.instance.crowdSound.volume = 0.25f;

			GameManager.instance.anim.SetLayerWeight (8, 1);
			Invoke ("Finish_Level", finishTime);
		}

	}

	void ResetPlayer()
	{
		GameManager.instance.Reset_Player ();
	}

	/// <summary>
	/// Training shows the congratulation dialogue, and every other level goes to
	/// UIManager.Level_Won.
	/// </summary>
	void Finish_Level()
	{
		Debug.Log ("Finish Level");
		if (PlayerPrefs.GetString ("Level") == "Training") {
			Debug.Log ("Finish Level Inside IF");
			UIManager.instance.congratulationDialogue.SetActive (true);
		} else {
			UIManager.instance.Level_Won();
		}
	}

	void Level_Failed()
	{
		UIManager.instance.Level_Fail ();
	}


	/// <summary>
	/// After 3 seconds it hides gb if one was passed (Crouch_T passes null) and stops the Animator.
	/// It also makes the touch pad image fully transparent, even in the crouch case.
	/// </summary>
	IEnumerator Wait(GameObject gb, Animator anim)
	{
		yield return new WaitForSeconds (3);
		if(gb)
		{
			gb.SetActive (false);
		}
		anim.enabled = false;

		Color c = GameManager.instance.touchPad.gameObject.GetComponent<Image> ().color;
		c.a = 0;
		GameManager.instance.touchPad.gameObject.GetComponent<Image>().color = c;
	}

	void OnTriggerStay(Collider coll)
	{
		if (coll.tag == "Dead") {
			PlayerKill ();
		}

		// isSwim is checked first, so a player flagged for both swim and prone gets only the swim
		// handling here.
		if (GameManager.instance.isSwim) {
			
			if (coll.tag == "Swiming") {
				GameManager.instance.water_Box_Collider = coll;
				GameManager.instance.anim.SetLayerWeight (6, 1);
			} 

		} else if (GameManager.instance.isProne) {

			if (coll.tag == "Prone") {
				GameManager.instance.prone_Box_Collider = coll;
				GameManager.instance.player_RGB.useGravity = false;
				Debug.Log (coll.tag);
			}

		}
	}

	/// <summary>
	/// Any trigger exit hides the damage flash, not only leaving a Dead zone.
	/// </summary>
	void OnTriggerExit(Collider coll)
	{
		UIManager.instance.damageImageAnim.enabled =false;
		UIManager.instance.damageImageAnim.GetComponent<Image>().enabled = false;

		// Leaving a prone zone restores normal physics: gravity on, mass 50, no drag, and hurdle
		// colliders re-enabled through the GameManager delegate that Rotater subscribes to. The
		// prone collider stays off for 1.5 seconds before Enable_Prone_Collider turns it back on.
		if (coll.tag == "Prone") {
			GameManager.instance.isProne = false;
			GameManager.instance.prone_Box_Collider.enabled = false;
			GameManager.instance.anim.SetLayerWeight (7, 0);
			GameManager.instance.player_RGB.useGravity = true;
			GameManager.instance.player_RGB.mass = 50;
			GameManager.instance.player_RGB.drag = 0f;
			GameManager.instance.enableHurdle_Collider ();
			GameManager.instance.playerCollider.direction = 1;
			Invoke ("Enable_Prone_Collider", 1.5f);
		}
	}

	void Enable_Prone_Collider ()
	{
		GameManager.instance.prone_Box_Collider.enabled = true;
	}

	public void PlayerKill()
	{
		// Each call removes 0.1 health. While health is between 0 and 30 the medic button is
		// highlighted and a refill video is offered, and at 0.1 per call, going from 30 to 0 takes
		// about 300 calls.
		GameManager.instance.thirdPersonController.currentHealth -= 0.1f;
		if (GameManager.instance.thirdPersonController.currentHealth < 30 && GameManager.instance.thirdPersonController.currentHealth > 0 ) {


			UIManager.instance.plusMedic_BTN.GetComponent<UIAnimatorCore.UIAnimator>().enabled = true;
			UIManager.instance.refil_Health_Watch_Video_BTN.SetActive (true);
		} 
		else if(GameManager.instance.thirdPersonController.currentHealth <= 0 && !once)
		{
			// Queues Level_Failed once, on the first step at or below 0.
			once = true;
			Invoke("Level_Failed", 2.5f);

			UIManager.instance.refil_Health_Watch_Video_BTN.SetActive (false);
		}
	}
}
