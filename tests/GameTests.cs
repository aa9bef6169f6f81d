/*
 * Drives the game only through Host commands and checks what it prints, saves and shows. The
 * constructor sends console output into a buffer before restarting the host, so each test starts
 * at Splash with empty prefs and the scene line is captured. The engine, prefs and host keep
 * static state, so the assembly attribute runs tests one at a time. Helpers find objects by name,
 * the newest winning, and reach each scene by waiting out its timer.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs the game from a fresh start through the host's commands.</summary>
public class GameTests
{
	readonly StringWriter printed = new StringWriter();

	public GameTests()
	{
		// Redirected first, so the "scene: Splash" line from Start is in the buffer.
		Console.SetOut(printed);
		Host.Start();
	}

	static void Do(params string[] commands) => Array.ForEach(commands, Host.Command);
	static string Scene => SceneManager.GetActiveScene().name;
	/// <summary>
	/// Last gives the newest object of that name, such as the second "Medal" made by a second
	/// enter.
	/// </summary>
	static GameObject Obj(string name) => Engine.Objects.Last(g => g.name == name);
	static bool Shown(string name) => Obj(name).activeSelf;
	static T Get<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);
	string Printed => printed.ToString();

	static void Menu() => Do("wait 3");
	/// <summary>
	/// Waits 3 s for the menu, then 1.1 s, past the menu's nextSceneTime of 1.
	/// </summary>
	static void LevelSelect() => Do("wait 3", "MenuManager.Next_Scene", "wait 1.1");
	/// <summary>
	/// The 0.1 s lets GamePlay's Start methods and first frames run.
	/// </summary>
	static void Level() { LevelSelect(); Do("LevelManager.Next_Scene", "wait 0.1"); }
	static void Training() => Do("wait 3", "MenuManager.Training_Scene", "wait 1.1");
	static GameManager Game => GameManager.instance;

	[Fact]
	public void Splash_loads_MainMenu_after_nextSceneTime()
	{
		// 1.9 s is round(1.9 / 0.02) = 95 frames, still before 2.0. The next 10 frames pass it.
		Do("wait 1.9");
		Assert.Equal("Splash", Scene);
		Do("wait 0.2");
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void Singleton_keeps_one_menu_music_when_MainMenu_loads_again()
	{
		Menu();
		// Loading again while the kept music survives makes Build add a second music, which
		// Singleton must remove.
		SceneManager.LoadScene("MainMenu");
		Do("wait 0.1");
		Assert.Single(Engine.Objects, g => g.tag == "Menu");
	}

	[Fact]
	public void Main_menu_shows_saved_cash_keeps_music_and_requests_ads()
	{
		PlayerPrefs.SetInt("PlayerCash", 120);
		Menu();
		Assert.Equal("120", Obj("playerCash").GetComponent<Text>().text);
		Assert.Contains("ads: interstitial requested\nads: rewarded video requested", Printed);
		SceneManager.LoadScene("CharacterSelection");
		Assert.True(GameObject.FindGameObjectWithTag("Menu").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void Play_logs_and_loads_level_select_after_nextSceneTime()
	{
		Menu();
		Do("MenuManager.Next_Scene", "wait 0.9");
		Assert.Contains("ads: interstitial shown at PlayBtn\nanalytics: PlayBtn", Printed);
		Assert.Equal("No Training", PlayerPrefs.GetString("Level"));
		Assert.Equal("MainMenu", Scene);
		Do("wait 0.2");
		Assert.Equal("CharacterSelection", Scene);
	}

	[Fact]
	public void Training_destroys_menu_music_and_loads_GamePlay()
	{
		Menu();
		Do("MenuManager.Training_Scene");
		Assert.Equal("Training", PlayerPrefs.GetString("Level"));
		Assert.Null(GameObject.FindGameObjectWithTag("Menu"));
		Do("wait 1.1");
		Assert.Equal("GamePlay", Scene);
		// After training, the cash reward must still work from level select.
		SceneManager.LoadScene("CharacterSelection");
		Do("wait 0.1", "cashBundlesManager.Watch_Video_Confirm", "wait 1");
		Assert.Equal("50", Obj("playerCash").GetComponent<Text>().text);
		Assert.DoesNotContain("\nCash: ", Printed);
	}

	[Fact]
	public void Links_exit_and_settings()
	{
		Menu();
		Do("MenuManager.Open_More_Apps_Link", "MenuManager.Open_Rate_Us_Link", "MenuManager.Exit", "MenuManager.Settings");
		Assert.Contains("analytics: MoreGamesBtn\nopen url: https://example.com/more-apps\n"
			+ "analytics: RateUsYes\nopen url: https://example.com/rate-us\nanalytics: ExitBtn\nquit\n"
			+ "ads: interstitial shown\nanalytics: SettingsBtn\nshown: settingDialogue", Printed);
	}

	[Fact]
	public void Sound_and_music_toggle_between_their_levels()
	{
		Menu();
		var menu = Get<MenuManager>();
		// Each call presses both buttons once. The first press goes to -88 with the Off sprite,
		// and the second goes back to 2 and -8 with the On sprite.
		void Toggle(float fx, float music, Sprite sprite)
		{
			Do("MenuManager.Sound_Fx_On_Off", "MenuManager.Music_Fx_Off");
			menu.audioMixer.GetFloat("vFX", out var fxNow);
			menu.audioMixer.GetFloat("vM", out var musicNow);
			Assert.Equal((fx, music), (fxNow, musicNow));
			Assert.Same(sprite, menu.Sound_BTN_Image_Component.sprite);
			Assert.Same(sprite, menu.Music_BTN_Image_Component.sprite);
		}
		Toggle(-88, -88, menu.Off_BTN_Image);
		Toggle(2, -8, menu.On_BTN_Image);
	}

	[Fact]
	public void Watched_video_adds_the_reward_and_counts_the_cash_up()
	{
		PlayerPrefs.SetInt("PlayerCash", 100);
		Menu();
		Do("MenuManager.Open_More_Cash_Dialogue", "MenuManager.Open_One_Video_Dialogue");
		Assert.True(Shown("moreCashDialogue") && Shown("watch_Video_Confirmation_Dialogue"));
		Do("cashBundlesManager.Watch_Video_Confirm", "wait 1");
		Assert.Equal(150, PlayerPrefs.GetInt("PlayerCash"));
		Assert.False(Shown("moreCashDialogue"));
		// 100 + 50 = 150. Counting up in steps of 5, the first shown value is 105, and wait 1 lets
		// the count finish.
		Assert.Contains("text playerCash: 105\n", Printed);
		Assert.Equal("150", Obj("playerCash").GetComponent<Text>().text);
		// From level select the same reward gives 150 + 50 = 200.
		Do("MenuManager.Next_Scene", "wait 1.1", "LevelManager.Open_More_Cash_Dialogue", "cashBundlesManager.Watch_Video_Confirm", "wait 1");
		Assert.Equal(200, PlayerPrefs.GetInt("PlayerCash"));
		Assert.False(Shown("moreCashDialogue"));
		Assert.Equal("200", Obj("playerCash").GetComponent<Text>().text);
	}

	[Fact]
	public void Enable_and_disable_GameObject_with_an_interstitial_for_exit()
	{
		Menu();
		Do("MenuManager.Enable_GameObject settingDialogue");
		Assert.True(Shown("settingDialogue"));
		Assert.DoesNotContain("interstitial shown", Printed);
		// Only the dialogue tagged "Exit" brings an interstitial.
		Do("MenuManager.Enable_GameObject exitDialogue");
		Assert.Contains("ads: interstitial shown\nshown: exitDialogue", Printed);
		Do("MenuManager.Disable_GameObject exitDialogue");
		Assert.False(Shown("exitDialogue"));
	}

	[Fact]
	public void Level_select_shows_locks_selects_and_plays()
	{
		PlayerPrefs.SetInt("UnlockLevel2", 1);
		LevelSelect();
		// With UnlockLevel2 saved, levels 1, 3 and 4 show locks. Level 0 needs no key.
		Assert.Equal(new[] { false, true, false, true, true }, Enumerable.Range(0, 5).Select(i => Shown("level" + i + "Lock")));
		Assert.False(Obj("level1").GetComponent<Button>().interactable);
		Do("LevelManager.BackButton");
		// Three parts means the scene line was printed twice: on arrival and again from
		// BackButton, which reloads this scene.
		Assert.Equal(3, Printed.Split("scene: CharacterSelection").Length);
		Do("wait 0.1", "LevelManager.Level_Selected 2");
		Assert.Equal(2, PlayerPrefs.GetInt("LevelSelected"));
		Assert.True(Shown("outline2"));
		Do("LevelManager.Next_Scene");
		// LevelPlay gets the selected index plus one: 2 + 1 = 3.
		Assert.Contains("analytics: LevelPlay 3\nscene: GamePlay", Printed);
		Assert.Null(GameObject.FindGameObjectWithTag("Menu"));
	}

	[Fact]
	public void Locked_level_cannot_be_selected()
	{
		LevelSelect();
		// Level 3 is locked, so the selection stays at 0.
		Do("LevelManager.Level_Selected 0", "LevelManager.Level_Selected 3");
		Assert.Equal(0, PlayerPrefs.GetInt("LevelSelected"));
		Assert.True(Shown("outline0"));
		Assert.False(Shown("outline3"));
	}

	[Fact]
	public void Rewarded_video_unlocks_the_first_locked_or_a_chosen_level()
	{
		LevelSelect();
		Do("LevelManager.Unlock_One_Level_Rewarded_Video");
		// The first locked level is 1, so only UnlockLevel1 is set.
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("UnlockLevel1"), PlayerPrefs.GetInt("UnlockLevel2")));
		Assert.False(Shown("level1Lock"));
		Assert.True(Obj("level1").GetComponent<Button>().interactable);
		Do("LevelManager.Unlock_Custom_Level_Rewarded_Video 4");
		// A chosen level opens alone. Level 3 stays locked.
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("UnlockLevel3"), PlayerPrefs.GetInt("UnlockLevel4")));
		Assert.True(Shown("level_Unlocked_Dialogue"));
		Do("wait 2.6");
		Assert.False(Shown("level_Unlocked_Dialogue"));
	}

	[Fact]
	public void Rewarded_video_unlocks_nothing_when_all_levels_are_open()
	{
		for (int i = 1; i < 5; i++)
			PlayerPrefs.SetInt("UnlockLevel" + i, 1);
		LevelSelect();
		Do("LevelManager.Unlock_One_Level_Rewarded_Video");
		Assert.DoesNotContain("Level Unlocked", Printed);
	}

	[Fact]
	public void Billing_answers_unpaid_and_unlocks_nothing()
	{
		LevelSelect();
		Do("LevelManager.Unlock_All_Levels", "LevelManager.Reward_Of_Unlock");
		Assert.True(Shown("blackOut"));
		Assert.All(Enumerable.Range(1, 4), i => Assert.Equal(0, PlayerPrefs.GetInt("UnlockLevel" + i)));
		Assert.True(Shown("level1Lock"));
		Do("LevelManager.Disable_BlackOut");
		Assert.False(Shown("blackOut"));
	}

	[Fact]
	public void Medals_counted_once_and_checkpoint_becomes_the_reset_position()
	{
		Level();
		Do("enter Medal");
		Assert.False(Shown("Medal"));
		Do("wait 0.1", "enter Medal");
		Assert.Equal(2, Game.medals_Collected);
		Assert.Equal("2", UIManager.instance.current_Medal_Collected_Text.text);
		Do("enter CheckPoint");
		// Moved after entering, yet the reset uses the new place, so the reset position follows
		// the checkpoint's transform rather than a copy of its position.
		Obj("CheckPoint").transform.position = new Vector3(1, 2, 3);
		Game.thirdPersonController.transform.position = new Vector3(9, 9, 9);
		Do("PlayerLogic.ResetPlayer");
		Assert.Equal(new Vector3(1, 2, 3), Game.thirdPersonController.transform.position);
	}

	[Fact]
	public void Finish_unlocks_the_next_level_and_shows_level_won()
	{
		Level();
		// Two seconds into level 0 saves FinishedTime 2 and opens level 1.
		Do("wait 2", "hit Finish");
		Assert.True(Shown("fireWorks") && Shown("Finish child"));
		Assert.Equal(0.25f, Game.gamePlayMusic.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevel1"));
		Assert.Equal(2, PlayerPrefs.GetInt("FinishedTime"));
		Assert.Equal(1, Game.anim.GetLayerWeight(8));
		// finishTime is 3, so the dialogue is hidden at 2.9 s and shown by 3.1 s.
		Do("wait 2.9");
		Assert.False(Shown("level_Won_Dialogue"));
		Do("wait 0.2");
		Assert.True(Shown("level_Won_Dialogue"));
		Assert.Equal("2", UIManager.instance.finished_Time_Text.text);
	}

	[Fact]
	public void Training_tutorial_shows_congratulation_and_unlocks_nothing()
	{
		Training();
		Do("hit Tutorial", "wait 3.1");
		Assert.True(Shown("fireWorks") && Shown("congratulationDialogue"));
		Assert.False(Shown("level_Won_Dialogue"));
		Assert.Equal(0, PlayerPrefs.GetInt("UnlockLevel1"));
	}

	[Fact]
	public void Dead_zone_drains_health_shows_refill_then_fails()
	{
		Level();
		Do("enter Dead");
		Assert.True(UIManager.instance.damageImageAnim.enabled);
		// 100 falling to 25 in 15 s is 5 health a second.
		Do("wait 15");
		Assert.InRange(Game.thirdPersonController.currentHealth, 24.9f, 25.1f);
		Assert.True(UIManager.instance.plusMedic_BTN.GetComponent<UIAnimatorCore.UIAnimator>().enabled);
		Assert.True(Shown("refil_Health_Watch_Video_BTN"));
		Do("wait 5.1");
		Assert.False(Shown("refil_Health_Watch_Video_BTN") || Shown("level_Fail_Dialogue"));
		Do("wait 2.5");
		Assert.True(Shown("level_Fail_Dialogue"));
		Do("exit Dead");
		Assert.False(UIManager.instance.damageImageAnim.enabled || Obj("damageImage").GetComponent<Image>().enabled);
	}

	[Fact]
	public void Action_swim_and_prone_triggers_in_a_normal_level()
	{
		Level();
		Do("enter Action");
		Assert.True(Shown("actionBTN"));
		Assert.Same(Obj("Action").GetComponent<Invector.vCharacterController.vActions.vTriggerGenericAction>(), Game.genericAction);
		Do("enter Swiming", "wait 0.1");
		Assert.Equal(1, Game.anim.GetLayerWeight(6));
		Assert.Same(Obj("Swiming").GetComponent<Collider>(), Game.water_Box_Collider);
		// Cleared so the prone trigger isn't taken as part of swimming.
		Game.isSwim = false;
		Do("enter Prone", "wait 0.1");
		Assert.False(Game.player_RGB.useGravity);
		Game.disabelHurdle_Collider();
		Assert.False(Obj("hurdle0").GetComponent<Collider>().enabled);
		Do("exit Prone");
		Assert.False(Game.isProne || Game.prone_Box_Collider.enabled);
		Assert.True(Game.player_RGB.useGravity && Obj("hurdle0").GetComponent<Collider>().enabled);
		// Leaving prone restores gravity and sets the mass to 50. Its collider comes back only
		// after a delay.
		Assert.Equal(50, Game.player_RGB.mass);
		Do("wait 1.5");
		Assert.True(Game.prone_Box_Collider.enabled);
	}

	[Fact]
	public void Training_hints_show_and_camera_hint_hides_after_3_seconds()
	{
		Training();
		Do("enter Jump_T", "enter Roll_T", "enter Camera_T");
		Assert.True(Shown("jumpBTN") && Shown("rollBTN") && Shown("touchPad") && Shown("cameraHint"));
		// By 3.1 s the camera hint is hidden and the touch pad is transparent.
		Do("wait 3.1", "enter Crouch_T");
		Assert.False(Shown("cameraHint") || Game.touchPad.GetComponent<Animator>().enabled);
		Assert.Equal(0, Game.touchPad.GetComponent<Image>().color.a);
		Assert.True(Shown("crouchBTN") && UIManager.instance.crouchBTN.GetComponent<Animator>().enabled);
		Do("wait 3.1");
		Assert.False(UIManager.instance.crouchBTN.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void Training_branch_differs_from_a_normal_level()
	{
		Training();
		Do("enter Medal", "enter Swiming");
		Assert.True(Shown("Medal"));
		Assert.False(Game.isSwim);
		// Restarts mid-test so the normal level starts from empty prefs.
		Host.Start();
		Level();
		Do("enter Jump_T");
		Assert.False(Shown("jumpBTN"));
	}

	[Fact]
	public void Rotater_turns_hurdles_and_delegates_toggle_their_colliders()
	{
		Level();
		var hurdle = Obj("hurdle0").transform;
		var before = hurdle.localRotation;
		Do("wait 1");
		// 1 s at 90 degrees a second about y. The absolute dot product is used because q and -q
		// are the same rotation.
		var expected = before * Quaternion.Euler(new Vector3(0, 90, 0));
		Assert.InRange(Math.Abs(System.Numerics.Quaternion.Dot(expected.q, hurdle.localRotation.q)), 0.9999f, 1.0001f);
		Game.disabelHurdle_Collider();
		Assert.All(new[] { "hurdle0", "hurdle1" }, h => Assert.False(Obj(h).GetComponent<Collider>().enabled));
		Game.enableHurdle_Collider();
		Assert.All(new[] { "hurdle0", "hurdle1" }, h => Assert.True(Obj(h).GetComponent<Collider>().enabled));
	}
}
