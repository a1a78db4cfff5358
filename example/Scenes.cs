// The four scenes, built in code as the engine would load them, with blank placeholders for art.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Builds each of the four scenes in code. Register maps each scene name to a builder, and
/// Engine.Load runs that builder while holding back Awake, so every field set here is in place
/// before any script wakes. Each builder starts with Common, then adds its own scripts and the UI
/// objects they are given. Objects are named for Start.Screen, which lists them by name and
/// brackets each active one whose name ends in Panel.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("Menu", Menu);
		Engine.AddScene("Intro", Intro);
		Engine.AddScene("Playfield", Playfield);
	}

	static GameObject Make(string name, GameObject parent)
	{
		var o = new GameObject(name);
		o.transform.parent = parent == null ? null : parent.transform;
		return o;
	}

	static T Add<T>(string name, GameObject parent) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	static Text Label(string name, GameObject parent, string text)
	{
		var label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Names the label after the panel, so "Win Panel" holds "Win Text". Deactivating the panel
	/// also hides the label, since activeInHierarchy follows the parent, and Screen prints neither
	/// until the panel is shown.
	/// </summary>
	static GameObject Hidden(GameObject panel, string text)
	{
		Label(panel.name.Replace("Panel", "Text"), panel, text);
		panel.SetActive(false);
		return panel;
	}

	/// <summary>
	/// Every scene has a fader and a SceneManager with a loading panel and its bar (0..100).
	/// </summary>
	static void Common()
	{
		var fader = Add<Image>("Fader", null);
		// Disabled so that Screen does not list the fader until something enables it.
		fader.enabled = false;
		fader.gameObject.AddComponent<SceneTransition>().faderImage = fader;
		var manager = Add<SceneManager>("Scene Manager", null);
		manager.loadingStatusGui = Make("Loading Panel", manager.gameObject);
		manager.loadingProgressSlider = Add<Slider>("Loading Bar", manager.loadingStatusGui);
		// The bar sits under the loading panel, so hiding the panel hides the bar as well.
		manager.loadingStatusGui.SetActive(false);
	}

	static void Splash()
	{
		Common();
		var splash = Add<SplashGUI2>("Splash", null);
		splash.text = Label("Splash Text", splash.gameObject, "Splash");
		splash.splashTime = 5;
		splash.textFadeTime = 3;
	}

	static void Menu()
	{
		Common();
		Label("Title Text", Add<TitleManager>("Title", null).gameObject, "Space: play   Escape: quit");
	}

	static void Intro()
	{
		Common();
		Label("Intro Text", Add<IntroManager>("Intro Panel", null).gameObject, "Press 1 for a timed run: what you walk into becomes a world.   Space: play");
	}

	static void Playfield()
	{
		Common();
		var engine = Add<GameEngine>("Game Engine", null);
		// One clip serves every element. Instantiate's MemberwiseClone keeps this reference,
		// because the clip is not part of the cloned hierarchy.
		var collect = new AudioClip { name = "Collect", length = 0.2f };
		engine.elementPrefabs = new GameObject[28];
		engine.elementIcons = new Sprite[28];
		// Each Elements field's value is the slot its prefab takes, so every value must fall
		// within 0..27.
		foreach (var field in typeof(Elements).GetFields())
			engine.elementPrefabs[(int)field.GetValue(null)] = new GameObject(field.Name);
		for (int id = 0; id < 28; id++) {
			// A slot with no Elements field gets an object named by its number, so id 27 becomes
			// "27".
			var element = engine.elementPrefabs[id] ?? new GameObject(id.ToString());
			element.layer = Layers.Element;
			element.AddComponent<Collider>();
			var avatar = element.AddComponent<ElementAvatar>();
			avatar.elementType = id;
			avatar.root = element;
			avatar.collectSound = collect;
			// As a prefab it leaves Engine.objects and is flagged, so its deferred Awake is
			// skipped and only its clones wake.
			engine.elementPrefabs[id] = Engine.Prefab(element);
			engine.elementIcons[id] = new Sprite { name = element.name };
		}

		var world = Make("World", null);
		var globe = Make("New World", world);
		// A collider's radius is half its localScale.x, so the globe's radius is 3 and the
		// player's is 0.5: they touch once they are closer than 3.5.
		globe.transform.localScale = new Vector3(6, 6, 6);
		globe.AddComponent<Collider>();
		globe.AddComponent<WorldAvatar>().worldRenderer = globe.AddComponent<MeshRenderer>();
		globe.AddComponent<Rotator>();
		// Prefab recurses into children, so the globe under World leaves the scene too.
		engine.worldPrefab = Engine.Prefab(world);
		engine.worldDaisPrefab = Engine.Prefab(Make("Dais", null));
		engine.createEffect = Engine.Prefab(Make("Create Effect", null));
		engine.explosionPrefab = Engine.Prefab(Make("Explosion", null));
		engine.winUI = Hidden(Make("Win Panel", null), "Every element discovered: you win.");
		engine.chapters = new GameObject[3];
		for (int i = 0; i < engine.chapters.Length; i++)
			engine.chapters[i] = Hidden(Make("Chapter " + (i + 1) + " Panel", null), "Chapter " + (i + 1));

		var player = Make("Player", null);
		player.layer = Layers.Player;
		// Walk keeps this height and moves the player only across x and z.
		player.transform.position = new Vector3(0, 1.5f, -8);
		player.AddComponent<Collider>();
		engine.playerController = player.AddComponent<FirstPersonController>();

		var hud = Add<AetherUI>("HUD", null);
		hud.contentNameText = new Text[6];
		hud.contentQuantityText = new Text[6];
		hud.contentIcon = new Image[6];
		// HUD slot names count from 1, so slot 0 prints as "Element 1 Name".
		for (int i = 0; i < 6; i++) {
			hud.contentNameText[i] = Add<Text>("Element " + (i + 1) + " Name", hud.gameObject);
			hud.contentQuantityText[i] = Add<Text>("Element " + (i + 1) + " Quantity", hud.gameObject);
			hud.contentIcon[i] = Add<Image>("Element " + (i + 1) + " Icon", hud.gameObject);
		}
		hud.collectionTimeText = Add<Text>("Run Time", hud.gameObject);
		hud.messageText = Add<Text>("Message", hud.gameObject);
		hud.levelText = Add<Text>("Level", hud.gameObject);
		hud.xpProgress = Add<Slider>("Xp", hud.gameObject);
		hud.levelTimeText = Add<Text>("Level Time", hud.gameObject);
		hud.discoveredText = Add<Text>("Discovered", hud.gameObject);

		var worldUI = Add<WorldUI>("World UI", null);
		var panel = worldUI.root = Make("World Panel", worldUI.gameObject);
		worldUI.nameInput = Add<InputField>("World Name", panel);
		worldUI.productNameText = new Text[4];
		worldUI.productQuantityText = new Text[4];
		worldUI.productIcon = new Image[4];
		worldUI.productProgress = new Slider[4];
		worldUI.contentNameText = new Text[4];
		worldUI.contentQuantityText = new Text[4];
		worldUI.contentIcon = new Image[4];
		for (int i = 0; i < 4; i++) {
			worldUI.productNameText[i] = Add<Text>("Product " + (i + 1) + " Name", panel);
			worldUI.productQuantityText[i] = Add<Text>("Product " + (i + 1) + " Rate", panel);
			worldUI.productIcon[i] = Add<Image>("Product " + (i + 1) + " Icon", panel);
			worldUI.productProgress[i] = Add<Slider>("Product " + (i + 1) + " Progress", panel);
		}
		for (int i = 0; i < 4; i++) {
			worldUI.contentNameText[i] = Add<Text>("Content " + (i + 1) + " Name", panel);
			worldUI.contentQuantityText[i] = Add<Text>("Content " + (i + 1) + " Quantity", panel);
			worldUI.contentIcon[i] = Add<Image>("Content " + (i + 1) + " Icon", panel);
		}
		worldUI.destroySlider = Add<Slider>("Destroy", panel);
		// The whole world panel, name field included, starts hidden, and Screen lists none of its
		// parts until it is activated.
		panel.SetActive(false);

		var pause = Add<PauseManager>("Pause", null);
		pause.root = Hidden(Make("Pause Panel", pause.gameObject), "Paused.   Space: resume   Escape: menu");
	}
}
