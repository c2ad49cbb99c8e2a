// The scenes that Unity's editor would hold, built from the game's real classes with the values
// an inspector would set: "Menu" (the GameManager object, kept across loads, and the menu buttons)
// and "Room" (the player, the visitors, items, an object to inspect, a wall and the UI).
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	public static readonly string[] Music = { "DAY1", "DAY2", "DAY3", "DAY4", "DAY5" };
	public static readonly string[] Visitors = { "Maggie", "Lily", "Burnett", "Kato", "Heather" };
	public static readonly string[] RightItems = { "photo", "doll", "pipe", "key", "locket" };

	static readonly (string id, string description, float x, float y)[] _items =
	{
		("photo", "An old photo of a lighthouse keeper at his door.", -2.5f, -2f),
		("doll", "A rag doll with one button eye.", -1.5f, -2f),
		("pipe", "A briar pipe that smells of cherry tobacco.", -0.5f, -2f),
		("key", "A small brass key.", 0.5f, -2f),
		("locket", "A silver locket, closed tight.", 0.8f, 1.5f),
		("letter", "An unsent letter, the ink faded.", -0.2f, 1.5f),
	};

	public static void Register()
	{
		Engine.RegisterScene("Menu", BuildMenu);
		Engine.RegisterScene("Room", BuildRoom);
	}

	static GameObject Make(string name, string tag = null, GameObject parent = null, float x = 0, float y = 0)
	{
		var g = new GameObject(name);
		if (tag != null) g.tag = tag;
		g.transform.SetParent(parent?.transform);
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	static void Box(GameObject g, float width, float height, bool trigger = false)
	{
		var box = g.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	static GameObject Button(string name, GameObject parent, params UnityAction[] onClick)
	{
		var g = Make(name, null, parent);
		g.AddComponent<Image>();
		var button = g.AddComponent<Button>();
		foreach (var call in onClick) button.onClick.AddListener(call);
		return g;
	}

	static GameObject Text(string name, GameObject parent)
	{
		var g = Make(name, name, parent);
		g.AddComponent<TMP_Text>();
		g.AddComponent<RectTransform>();
		return g;
	}

	static GameObject CutsceneImage(string name, GameObject parent)
	{
		var g = Make(name, null, parent);
		g.AddComponent<Image>().color = new Color(1, 1, 1, 0);
		g.AddComponent<RectTransform>();
		return g;
	}

	static void Camera()
	{
		var camera = Make("Main Camera", "MainCamera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 3;
	}

	static void BuildMenu()
	{
		var manager = Make("GameManager", "GameManager");
		var audio = manager.AddComponent<AudioPlayer>();
		audio._bgmSource = manager.AddComponent<AudioSource>();
		audio._bgmSourceIntro = manager.AddComponent<AudioSource>();
		foreach (var clip in Music.Prepend("MENU").Select(m => "Music/" + m).Concat(new[] { "Sounds/CLICK 1", "Sounds/HOVER ITEM 1", "Sounds/HOVER ITEM 2" }))
			audio._clips.Add(Resources.Load(clip) as AudioClip);

		var game = manager.AddComponent<GameManager>();
		game._initialScene = "Room";
		game._mainMenuScene = "Menu";
		game._musicPerDay = Music;

		var items = manager.AddComponent<ItemManager>();
		items._correctItemList = RightItems;
		items._dayOneSimilar.Add("letter");
		items._dayTwoSimilar.Add("letter");
		items._dayThreeSimilar.Add("letter");
		items._dayFourSimilar.Add("letter");
		items._dayFiveSimilar.Add("letter");

		manager.AddComponent<CharacterManager>();
		manager.AddComponent<CutsceneManager>()._textSources = new[] { Resources.Load("Dialogues") as TextAsset };

		Camera();
		var canvas = Make("Canvas", "Canvas");
		foreach (var (name, y, click) in new (string, float, UnityAction)[] { ("Start", 0.5f, game.StartGame), ("Exit", -0.5f, game.ExitGame) })
		{
			var button = Button(name, canvas, click);
			button.transform.position = new Vector3(0, y, 0);
			Box(button, 2, 0.6f);
			var hover = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
			hover.callback.AddListener(data => game.PlayMenuHoverSound());
			button.AddComponent<EventTrigger>().triggers.Add(hover);
		}
	}

	static void BuildRoom()
	{
		var manager = GameObject.FindWithTag("GameManager");
		var game = manager.GetComponent<GameManager>();
		var itemManager = manager.GetComponent<ItemManager>();

		Camera();
		var player = Make("Player", "Player", null, 0, -1);
		player.AddComponent<Animator>();
		player.AddComponent<SpriteRenderer>();
		Box(player, 0.5f, 0.5f);
		var control = player.AddComponent<PlayerControl>();

		foreach (var visitor in Visitors) Make(visitor, visitor, null, 3.2f, 0.5f).AddComponent<SpriteRenderer>();
		var dialogSpot = Make("PlayerPosDialog", "PlayerPosDialog", null, 2.8f, 0.5f);
		Box(dialogSpot, 2.2f, 3, true);
		var npcObject = Make("Npc", null, null, 3.2f, 0.5f);
		Box(npcObject, 1, 2);
		var outline = Make("NpcOutline", null, npcObject, 3.2f, 0.5f);
		outline.AddComponent<SpriteRenderer>().enabled = false;
		var npc = npcObject.AddComponent<Npc>();
		npc._playerPosition = dialogSpot;
		npc._npcOutline = outline;

		foreach (var (id, description, x, y) in _items)
		{
			var item = Make(id, null, null, x, y);
			item.AddComponent<SpriteRenderer>();
			var highlight = Make(id + " highlight", null, null, x, y);
			highlight.AddComponent<SpriteRenderer>().enabled = false;
			Box(highlight, 0.4f, 0.4f);
			var script = highlight.AddComponent<Item>();
			script._itemId = id;
			script._itemDescription = description;
			script._refItemId = item;
		}

		var wardrobe = Make("Wardrobe", null, null, -1.5f, 1.5f);
		Box(wardrobe, 1, 1);
		var wardrobeSpot = Make("WardrobeSpot", "InteractivePos", null, -1.5f, 0.5f);
		Box(wardrobeSpot, 0.4f, 0.4f, true);
		wardrobe.AddComponent<InteractiveObject>()._playerPosition = wardrobeSpot;
		Box(Make("Wall", "BgCollision", null, -3.2f, 0), 0.4f, 6);

		var canvas = Make("Canvas", "Canvas");
		var dialoguePanel = Make("DialoguePanel", "DialoguePanel", canvas);
		Text("DialogText", dialoguePanel);
		Text("CharacterName", dialoguePanel);

		var titlePanel = Make("TitlePanel", "TitlePanel", canvas);
		titlePanel.AddComponent<Image>();
		titlePanel.AddComponent<TitlePanel>();
		Text("TitleText", titlePanel);
		var titles = titlePanel.AddComponent<CutsceneManager>();
		titles._textSources = new[] { Resources.Load("Titles") as TextAsset };
		titles._previousCutsceneImg = CutsceneImage("PreviousImage", titlePanel);
		titles._currentCutsceneImg = CutsceneImage("CurrentImage", titlePanel);
		titles._detailImg = CutsceneImage("DetailImage", titlePanel);

		var showItem = Button("ShowItemButton", canvas, control.ShowItem);
		showItem.tag = "ShowItemButton";
		Make("Text", null, showItem);
		Text("Item Description", canvas);

		var panel = Make("PaintingPanel", null, canvas);
		panel.AddComponent<Image>();
		var closeUp = panel.AddComponent<Panel>();
		Make("ShowItem", null, panel).AddComponent<ShowItem>();
		Button("Close", panel, closeUp.ClosePanel);
		Button("Back", panel, itemManager.CloseActivePanel, () => game.SetCannotMovePlayer(false));
		panel.SetActive(false);
		Button("Painting", canvas, () => panel.SetActive(true), () => itemManager.SetActiveItemPanel(panel), () => game.SetCannotMovePlayer(true));

		Make("ObjInit").AddComponent<ObjInit>();
	}
}
