using UnityEngine;
using Invector;
using Invector.vCharacterController.vActions;

/// <summary>
/// Gameplay state that PlayerLogic and Rotater share: pickups, the reset position, the player's
/// parts, the level's time, and the delegates that turn the hurdles' colliders off and on.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager instance;

	public delegate void Disabel_Enable_Hurdle_Collider ();
	public Disabel_Enable_Hurdle_Collider enableHurdle_Collider;
	public Disabel_Enable_Hurdle_Collider disabelHurdle_Collider;

	public int medals_Collected;
	public ParticleSystem medal_Particle_System;
	public ParticleSystem checkPoint_Particle_System;
	public AudioSource medal_Sound;
	public AudioSource gamePlayMusic;
	public AudioSource crowdSound;
	public GameObject fireWorks;
	public GameObject touchPad;
	public Transform resetPosition;
	public vTriggerGenericAction genericAction;
	public bool isSwim;
	public bool isProne;
	public float currentTime;
	public Animator anim;
	public Collider water_Box_Collider;
	public Collider prone_Box_Collider;
	public Rigidbody player_RGB;
	public CapsuleCollider playerCollider;
	public vThirdPersonController thirdPersonController;

	void Awake () {
		instance = this;
	}

	void Update () {
		currentTime += Time.deltaTime;
	}

	/// <summary>
	/// Opens the level after the selected one, under the "UnlockLevel&lt;i&gt;" keys LevelManager reads.
	/// </summary>
	public void Unlock_Next_Level ()
	{
		PlayerPrefs.SetInt ("UnlockLevel" + (PlayerPrefs.GetInt ("LevelSelected") + 1), 1);
	}

	public void Reset_Player ()
	{
		thirdPersonController.transform.position = resetPosition.position;
	}
}
