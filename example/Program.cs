// The host: does Unity's part for the game's scripts. It loads "Splash", builds each scene's
// objects when it loads as the scene file would, and passes the user's taps and the player's
// collisions in. Commands come on standard input, one a line (README lists them).
using System.Globalization;
using Invector;
using Invector.vCharacterController.vActions;
using UIAnimatorCore;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Each trigger the player is inside, keyed by its tag. Entering the same tag again replaces
	/// the entry, and the earlier object stays in the scene. Build clears it on every scene load.
	/// </summary>
	static Dictionary<string, Collider> entered = new Dictionary<string, Collider>();

	public static void Main()
	{
		Start();
		// Reads until standard input ends, when ReadLine gives null.
		for (string line; (line = Console.ReadLine()) != null;) {
			// A failing command only prints its message, so one bad line, such as "wait" without a
			// number, doesn't end the run.
			try {
				Command(line);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	/// <summary>A fresh start, as a new run of the game: nothing saved, "Splash" loaded.</summary>
	public static void Start()
	{
		// Reset destroys kept objects too. The static delegate is cleared because it outlives
		// every object and would still call subscribers from the last run.
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		cashBundlesManager.cash_Animation_Delegate = null;
		// Removing before adding keeps exactly one Build handler, however often Start is called.
		SceneManager.sceneLoaded -= Build;
		SceneManager.sceneLoaded += Build;
		SceneManager.LoadScene("Splash");
		// Zero seconds runs no frame, only the Start methods of the Splash scene's scripts.
		Engine.Run(0);
	}

	public static void Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0]) {
		case "wait":
			// Seconds use invariant culture, so "1.5" parses on any locale. Stay runs after each
			// frame.
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture), Stay);
			break;
		case "enter":
			entered[words[1]] = Trigger(words[1]);
			ToPlayer("OnTriggerEnter", entered[words[1]]);
			break;
		case "exit":
			// If no matching enter was seen, a new trigger with that tag is made, so the player
			// still gets a collider tagged as named.
			ToPlayer("OnTriggerExit", entered.Remove(words[1], out var c) ? c : Trigger(words[1]));
			break;
		case "hit":
			var hit = Make(words[1]);
			hit.tag = words[1];
			// The tagged object gets a child named "<tag> child".
			Make(words[1] + " child", hit);
			ToPlayer("OnCollisionEnter", new Collision { gameObject = hit });
			break;
		default:
			var name = words[0].Split('.');
			// Only "Type.Method" with one dot is looked up, so a type inside a namespace can't be
			// addressed.
			var type = name.Length == 2 ? typeof(Splash).Assembly.GetType(name[0]) : null;
			// Find takes the first such component among all objects, shown or hidden.
			var target = type == null ? null : Find(type);
			// The argument is an int when the second word parses, else the first object of that
			// name, or null if none. For example, "LevelManager.Level_Selected 2" sends 2.
			object arg = words.Length < 2 ? null : int.TryParse(words[1], out var n) ? n : Engine.Objects.FirstOrDefault(g => g.name == words[1]);
			if (target)
				target.gameObject.SendMessage(name[1], arg);
			else
				Console.WriteLine(type == null ? "unknown command: " + line : "no " + name[0] + " in this scene");
			break;
		}
	}

	static Component Find(Type type) => Engine.Objects.Select(g => g.GetComponent(type)).FirstOrDefault(c => c);

	/// <summary>
	/// With no PlayerLogic in the scene, Find gives null and this throws. Main prints the error.
	/// </summary>
	static void ToPlayer(string message, object value) => Find(typeof(PlayerLogic)).gameObject.SendMessage(message, value);

	static void Stay()
	{
		// The copy lets OnTriggerStay change entered while it is walked. Hidden triggers, such as
		// a picked-up medal, get no stay message.
		foreach (var c in entered.Values.Where(c => c.gameObject.activeSelf).ToList())
			ToPlayer("OnTriggerStay", c);
	}

	static Collider Trigger(string tag)
	{
		var g = Make(tag);
		g.tag = tag;
		// The player's script can read this action component from these two triggers.
		if (tag == "Action" || tag == "LadderTrigger")
			g.AddComponent<vTriggerGenericAction>();
		return g.AddComponent<Collider>();
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true, params Type[] components)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		foreach (var t in components)
			g.AddComponent(t);
		// Activating last means components are added, and their Awake run, before the object is
		// shown or hidden.
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name) where T : Component => Make(name).AddComponent<T>();

	/// <summary>Gives each unset object field a new object named after it; a GameObject starts hidden.</summary>
	static void Fill(object script)
	{
		// A field counts as unset when it is null or holds a destroyed object, since the cast uses
		// the implicit bool.
		foreach (var f in script.GetType().GetFields().Where(f => f.FieldType.IsSubclassOf(typeof(UnityEngine.Object)) && !(UnityEngine.Object)f.GetValue(script))) {
			var t = f.FieldType;
			// A GameObject field gets a hidden object, and a Component field gets a shown one.
			// Other Object types, such as AudioMixer or Sprite, get no GameObject.
			var g = t == typeof(GameObject) || t.IsSubclassOf(typeof(Component)) ? Make(f.Name, null, t != typeof(GameObject)) : null;
			// GetComponent comes first because Make already added a Transform, so a Transform
			// field such as resetPosition reuses it instead of adding a second.
			var value = g == null ? (UnityEngine.Object)Activator.CreateInstance(t) : t == typeof(GameObject) ? g : g.GetComponent(t) ?? g.AddComponent(t);
			value.name = f.Name;
			f.SetValue(script, value);
		}
	}

	static void Cash()
	{
		var cash = Add<cashBundlesManager>("cashBundlesManager");
		cash.canvasGameobject = Make("cashCanvas");
		// Hidden until a more-cash dialogue is opened.
		Make("moreCashDialogue", cash.canvasGameobject, false);
		cash.InAppScript = cash.canvasGameobject.AddComponent<InAppScript>();
		cash.video_Reward_Cash = 50;
		Fill(cash);
		Fill(cash.InAppScript);
	}

	static void Build(Scene scene)
	{
		entered.Clear();
		switch (scene.name) {
		case "Splash":
			// The tests expect MainMenu between 1.9 and 2.1 seconds.
			Add<Splash>("Splash").nextSceneTime = 2;
			break;
		case "MainMenu":
			var menu = Add<MenuManager>("MenuManager");
			// 2 and -8 are the on levels the sound and music toggles go back to.
			menu.audioMixer = new AudioMixer();
			menu.audioMixer.SetFloat("vFX", 2);
			menu.audioMixer.SetFloat("vM", -8);
			menu.moreAppsLink = "https://example.com/more-apps";
			menu.rateUSLink = "https://example.com/rate-us";
			menu.nextSceneTime = 1;
			var music = Make("menuMusic");
			// The "Menu" tag is what Singleton and the scene changes look for to keep or destroy
			// the music.
			music.tag = "Menu";
			menu.menu_Music = music.AddComponent<AudioSource>();
			menu.menu_Music.Play();
			music.AddComponent<Singleton>();
			Make("exitDialogue", null, false).tag = "Exit";
			Cash();
			Fill(menu);
			break;
		case "CharacterSelection":
			var levels = Add<LevelManager>("LevelManager");
			levels.levelBTN = new GameObject[5];
			levels.selectionOutLine = new GameObject[5];
			// Five buttons, each with Icon and Lock children, and a hidden outline for each.
			for (int i = 0; i < 5; i++) {
				levels.levelBTN[i] = Make("level" + i, null, true, typeof(Button));
				Make("level" + i + "Icon", levels.levelBTN[i]);
				Make("level" + i + "Lock", levels.levelBTN[i]);
				levels.selectionOutLine[i] = Make("outline" + i, null, false);
			}
			Cash();
			Fill(levels);
			break;
		case "GamePlay":
			var game = Add<GameManager>("GameManager");
			var ui = Add<UIManager>("UIManager");
			var player = Add<PlayerLogic>("player");
			player.finishTime = 3;
			game.player_RGB = player.gameObject.AddComponent<Rigidbody>();
			game.playerCollider = player.gameObject.AddComponent<CapsuleCollider>();
			game.anim = player.gameObject.AddComponent<Animator>();
			game.thirdPersonController = player.gameObject.AddComponent<vThirdPersonController>();
			game.thirdPersonController.currentHealth = 100;
			game.touchPad = Make("touchPad", null, false, typeof(Animator), typeof(Image));
			Make("cameraHint", game.touchPad, false);
			foreach (var button in new[] { "actionBTN", "jumpBTN", "rollBTN", "crouchBTN" })
				typeof(UIManager).GetField(button).SetValue(ui, Make(button, null, false, typeof(Animator)));
			ui.plusMedic_BTN = Make("plusMedic_BTN", null, true, typeof(UIAnimator));
			// Both start disabled. The dead zone is what enables them.
			ui.plusMedic_BTN.GetComponent<UIAnimator>().enabled = false;
			ui.damageImageAnim = Make("damageImage", null, true, typeof(Image)).AddComponent<Animator>();
			ui.damageImageAnim.enabled = false;
			var rotater = Add<Rotater>("Rotater");
			rotater.rotate_Direction = new Vector3(0, 1, 0);
			// 90 degrees a second about y. In 1 s the hurdles turn a quarter.
			rotater.rotation_Speed = 90;
			Make("hurdle0", rotater.gameObject, true, typeof(Collider));
			Make("hurdle1", rotater.gameObject, true, typeof(Collider));
			// Fill runs last, so fields set above keep their objects.
			Fill(game);
			Fill(ui);
			Fill(player);
			break;
		}
	}
}
