// One test for each thing a player does, played through the scenes that play/ builds with the
// same typed commands, then the rules those rest on.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	/// <summary>
	/// The resources folder sits beside the test assembly. Both the Dialogues load and the
	/// shipped-resource test read files from it.
	/// </summary>
	static readonly string Resources = Path.Combine(AppContext.BaseDirectory, "Resources");
	/// <summary>
	/// Loaded once for the whole class. Line reads expected text from it, so the assertions follow
	/// the shipped XML instead of hard-coded strings.
	/// </summary>
	static readonly CutsceneInstance Dialogues = CutsceneInstance.Load(Path.Combine(Resources, "Dialogues.xml"));

	/// <summary>
	/// Runs once before any test and sends standard error to a writer that discards everything, so
	/// whatever the game writes there stays out of test output.
	/// </summary>
	static GameTests() => Console.SetError(TextWriter.Null);

	/// <summary>
	/// Commands run in order, and each one must return an empty string from Game.Execute. Any other
	/// reply fails the test at that command.
	/// </summary>
	static void Do(params string[] commands)
	{
		foreach (var command in commands) Assert.Equal("", Game.Execute(command));
	}

	/// <summary>
	/// These helpers look the objects up by tag on every access, so after each Boot or scene change
	/// they read the current objects.
	/// </summary>
	static GameObject Manager => GameObject.FindWithTag("GameManager");
	static GameManager GM => Manager.GetComponent<GameManager>();
	static ItemManager Items => Manager.GetComponent<ItemManager>();
	static PlayerControl Player => GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
	/// <summary>
	/// Gives null when no object carries the tag, which the tests use to check that a panel has
	/// closed.
	/// </summary>
	static string Text(string tag) => GameObject.FindWithTag(tag)?.GetComponent<TMP_Text>().text;
	static string Dialogue => Text("DialogText");
	/// <summary>
	/// Joins the tags of the visitors that currently exist, in Scenes.Visitors order. It is empty
	/// when no visitor is present.
	/// </summary>
	static string Visitor => string.Join(",", Scenes.Visitors.Where(v => GameObject.FindWithTag(v) != null));
	/// <summary>
	/// Only the first two AudioSources count as music. Names of those playing are joined, so two
	/// tracks at once would read "A,B".
	/// </summary>
	static string Music => string.Join(",", Manager.GetComponents<AudioSource>().Take(2).Where(s => s.isPlaying).Select(s => s.clip.name));
	/// <summary>
	/// Sources after the first two are treated as effects.
	/// </summary>
	static bool Sounding(string clip) => Manager.GetComponents<AudioSource>().Skip(2).Any(s => s.isPlaying && s.clip.name == clip);

	/// <summary>
	/// Takes the first scene of the type whose hints match, with a missing hints attribute counting
	/// as "0", then its index-th text event. For example, Line("3","extraDialogue","2") gives the
	/// first text of day 3's extraDialogue scene with hints="2". Any failed lookup throws.
	/// </summary>
	static string Line(string day, string type, string hints = "0", int index = 0) =>
		Dialogues._objList.First(d => d._id == day)._scene.First(s => s._type == type && (s._hints ?? "0") == hints)
			._event.Where(e => e._type == "text").ElementAt(index)._text;

	/// <summary>Clicks through the open dialogue until its panel closes.</summary>
	static void Talk()
	{
		// The loop is capped at 12 rounds, so a dialogue that never closes fails the assert
		// instead of looping forever.
		for (int i = 0; i < 12 && Dialogue != null; i++) Do("wait 3", "click 400 100");
		Assert.Null(Dialogue);
	}

	/// <summary>Starts the room on the given day (past the prologue) and plays its opening dialogue.</summary>
	static void StartDay(int day)
	{
		Game.Boot();
		// Set after Boot but before Start is pressed, so the Room scene opens on this day.
		GM._currentDay = day;
		Do("press Start", "wait 3");
		Assert.Equal(Line(day.ToString(), "initialDialogue"), Dialogue);
		Talk();
	}

	/// <summary>Plays the given events as the current day's title cutscene on the title panel's own CutsceneManager.</summary>
	static void PlayOnTitlePanel(string events)
	{
		GM._titlePanel.SetActive(true);
		var titles = GM._titlePanel.GetComponent<CutsceneManager>();
		// Replaces the panel's text sources with a one-scene collection built inline, keyed by the
		// current day and type initialDialogue, so that PlayCutscene finds exactly these events.
		titles._textSources = new[] { new TextAsset($"<CutsceneCollection><Cutscenes><Day id=\"{GM._currentDay}\"><Scene type=\"initialDialogue\">{events}</Scene></Day></Cutscenes></CutsceneCollection>") };
		// The coroutine is started on GM and not awaited. Callers advance time with "wait"
		// commands.
		GM.StartCoroutine(titles.PlayCutscene(GM._currentDay.ToString(), "Title"));
	}

	[Fact]
	public void Menu_plays_its_music_and_hover_sound_and_starts_and_exits()
	{
		Game.Boot();
		Assert.Equal("MENU", Music);
		Do("hover 400 350");
		Assert.True(Sounding("HOVER ITEM 2"));
		Do("press Start");
		Assert.Equal("Room", Engine.SceneName);
		// Boots again to return to the menu, since Start has already left it for the Room scene.
		Game.Boot();
		Do("press Exit");
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void Prologue_leads_to_day_one_whose_title_opens_the_dialogue()
	{
		Game.Boot();
		Do("press Start", "wait 0.5");
		Assert.Contains("PROLOGUE_intro", Music);
		var prologueRoom = GameObject.FindWithTag("Player");
		// Clicks until the day leaves 0, at most 100 times, so a prologue that never ends fails at
		// the assert below.
		for (int i = 0; i < 100 && GM._currentDay == 0; i++) Do("click 400 100", "wait 0.3");
		Assert.True(Sounding("CLICK 1"));
		Do("wait 0.5");
		Assert.Equal(1, GM._currentDay);
		// The prologue room object captured earlier must now be destroyed, so it converts to
		// false.
		Assert.False(prologueRoom);
		Assert.Equal("Day 1", Text("TitleText"));
		Do("wait 2.5");
		Assert.Equal("DAY1", Music);
		Assert.Null(GameObject.FindWithTag("TitlePanel"));
		Assert.Equal("Maggie", Text("CharacterName"));
		Assert.Equal("Maggie", Visitor);
	}

	[Fact]
	public void Cutscene_types_a_line_that_a_click_completes_with_voice_blips()
	{
		Game.Boot();
		GM._currentDay = 1;
		Do("press Start", "wait 2.5");
		var dialog = GameObject.FindWithTag("DialogText").GetComponent<TMP_Text>();
		// The line is typed out gradually: after 2.5 s only between 1 and 20 characters are
		// visible.
		Assert.InRange(dialog.maxVisibleCharacters, 1, 20);
		Assert.True(Sounding("talkfx5"));
		Do("click 400 100", "wait 0.3");
		// The first click completes the line; the second advances to the next text event (index
		// 1).
		Assert.Equal(dialog.text.Length, dialog.maxVisibleCharacters);
		Do("click 400 100", "wait 0.1");
		Assert.Equal(Line("1", "initialDialogue", index: 1), Dialogue);
	}

	[Fact]
	public void Cutscene_plays_the_scenes_that_match_type_and_hints_and_nothing_for_an_unknown_id()
	{
		StartDay(3);
		var cutscenes = Manager.GetComponent<CutsceneManager>();
		GM.StartCoroutine(cutscenes.PlayCutscene("3", "Dialogue", "extraDialogue", "2"));
		Do("wait 3");
		Assert.Equal(Line("3", "extraDialogue", "2"), Dialogue);
		Talk();
		// The expected line is the wrongAnswer scene with no hints value, so that scene must play
		// even when hints "4" is requested.
		GM.StartCoroutine(cutscenes.PlayCutscene("3", "Dialogue", "wrongAnswer", "4"));
		Do("wait 2");
		Assert.Equal(Line("3", "wrongAnswer"), Dialogue);
		Talk();
		// Id 99 has no Day entry in the dialogues, and the asserts expect day 3's text and visitor
		// to remain unchanged.
		GM.StartCoroutine(cutscenes.PlayCutscene("99", "Dialogue", "initialDialogue", "0"));
		Do("wait 3");
		Assert.Equal(Line("3", "wrongAnswer"), Dialogue);
		Assert.Equal("Burnett", Visitor);
	}

	[Fact]
	public void Cutscene_wait_and_hide_text_events_hold_the_next_event()
	{
		Game.Boot();
		GM._currentDay = 1;
		Do("press Start", "wait 1");
		var panel = GameObject.FindWithTag("TitlePanel").GetComponent<Image>();
		Assert.Equal(1f, panel.color.a);
		Do("wait 1");
		// The title panel is fully opaque at 1 s and has begun fading by 2 s.
		Assert.True(panel.color.a < 1f);
		Do("wait 1");
		// A hideText event sits between two texts. Two seconds later the title must show "Two" at
		// full alpha, so the hide step has finished before the next text appears.
		PlayOnTitlePanel("<Event type=\"text\" text=\"One\" waitForInput=\"false\" /><Event type=\"hideText\" waitForInput=\"false\" />"
			+ "<Event type=\"text\" text=\"Two\" waitForInput=\"false\" />");
		Do("wait 2");
		var title = GameObject.FindWithTag("TitleText").GetComponent<TMP_Text>();
		Assert.Equal(("Two", 1f), (title.text, title.color.a));
	}

	[Fact]
	public void Audio_plays_the_intro_then_the_loop_and_stops()
	{
		Game.Boot();
		var audio = Manager.GetComponent<AudioPlayer>();
		// Both clips are registered before playing. The menu music is stopped without a fade so
		// that Music shows only the prologue tracks.
		audio.AddNewClip(UnityEngine.Resources.Load("Music/PROLOGUE_intro") as AudioClip);
		audio.AddNewClip(UnityEngine.Resources.Load("Music/PROLOGUE_loop") as AudioClip);
		audio.StartCoroutine(audio.StopMusic("MENU", false));
		audio.StartCoroutine(audio.PlayBgmWithIntro("PROLOGUE", false));
		Assert.Equal("PROLOGUE_intro", Music);
		Do("wait 1.1");
		Assert.Equal("PROLOGUE_loop", Music);
		// This stop fades: the loop is still playing after 1 s and silent after 2.1 s.
		audio.StartCoroutine(audio.StopMusic("PROLOGUE", true));
		Do("wait 1");
		Assert.Equal("PROLOGUE_loop", Music);
		Do("wait 1.1");
		Assert.Equal("", Music);
		// An unfaded stop issued right after play must leave nothing playing, even once the intro
		// would have ended.
		audio.StartCoroutine(audio.PlayBgmWithIntro("PROLOGUE", false));
		audio.StartCoroutine(audio.StopMusic("PROLOGUE", false));
		Do("wait 1.5");
		Assert.Equal("", Music);
	}

	[Fact]
	public void Walking_follows_the_click_inside_the_screen_and_stops_at_a_wall()
	{
		StartDay(1);
		// Clicks are in screen pixels. This one must lead the player to world point (2,1) within 3
		// s.
		Do("click 600 400", "wait 0.2");
		var animator = Player.GetComponent<Animator>();
		Assert.True(animator.GetBool("Walk") && animator.GetBool("Back"));
		Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
		Do("wait 3");
		Assert.Equal(new Vector2(2, 1), (Vector2)Player.transform.position);
		Assert.False(animator.GetBool("Walk"));
		// A click near the screen corner ends at (3.5,-2.5), and a click at the far left stops
		// near x -2.75 with Walk off.
		Do("click 795 5", "wait 0.2");
		Assert.True(animator.GetBool("Front"));
		Do("wait 4");
		Assert.Equal(new Vector2(3.5f, -2.5f), (Vector2)Player.transform.position);
		Do("click 5 5", "wait 0.2");
		Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
		Do("wait 8");
		Assert.InRange(Player.transform.position.x, -2.8f, -2.7f);
		Assert.False(animator.GetBool("Walk"));
	}

	[Fact]
	public void Inspecting_an_object_walks_to_its_spot_and_shows_the_show_item_button()
	{
		StartDay(1);
		// Game.Look returns a text snapshot of the scene, checked here by substring.
		Assert.Contains("buttons: Painting", Game.Look());
		Do("click 250 450", "wait 3");
		// The player walks to the object's spot, between x -1.6 and -1, rather than to the clicked
		// point.
		Assert.InRange(Player.transform.position.x, -1.6f, -1f);
		Assert.Contains("show item: shown", Game.Look());
	}

	[Fact]
	public void Items_describe_light_sound_and_select()
	{
		StartDay(1);
		var highlight = GameObject.Find("photo highlight");
		Do("hover 150 100");
		Assert.Equal("An old photo of a lighthouse keeper at his door.", Text("Item Description"));
		Assert.True(highlight.GetComponent<SpriteRenderer>().enabled);
		// No hover sound is expected on the first hover, only on the second, after the pointer has
		// left and come back.
		Assert.False(Sounding("HOVER ITEM 1"));
		Do("hover 400 300");
		Assert.Null(Text("Item Description"));
		Assert.False(highlight.GetComponent<SpriteRenderer>().enabled);
		Do("hover 150 100");
		Assert.True(Sounding("HOVER ITEM 1"));
		// Once an item is selected, its description stays visible after the pointer moves away.
		Do("click 150 100", "hover 400 300");
		Assert.Equal("photo", Items._selectedItemId);
		Assert.Equal("An old photo of a lighthouse keeper at his door.", Text("Item Description"));
	}

	[Fact]
	public void Showing_a_close_or_wrong_item_plays_its_answer_and_clears_the_selection()
	{
		StartDay(1);
		// Selects one item and inspects another object, then presses the show button there. The
		// selection is cleared after the answer.
		Do("click 380 450", "wait 2", "click 250 450", "wait 2", "press ShowItemButton", "wait 5");
		Assert.Equal(Line("1", "similarAnswer"), Dialogue);
		Assert.Null(Items._selectedItemId);
		Talk();
		// Clicking the visitor at 720 350 with an item selected also shows that item.
		Do("click 250 100", "wait 3", "click 720 350", "wait 5");
		Assert.Equal(Line("1", "wrongAnswer"), Dialogue);
		Assert.Null(Items._selectedItemId);
	}

	[Fact]
	public void Item_check_judges_right_close_and_wrong_for_the_day()
	{
		StartDay(2);
		// A null selection is judged wrongAnswer as well.
		foreach (var (item, verdict) in new[] { ("doll", "rightAnswer"), ("letter", "similarAnswer"), ("photo", "wrongAnswer"), (null, "wrongAnswer") })
		{
			Items.SetSelectedItemId(item);
			Assert.Equal(verdict, Items.CheckItem());
		}
	}

	[Fact]
	public void Talking_plays_the_extra_dialogue_and_day_three_counts_hints_up_to_their_caps()
	{
		StartDay(3);
		for (int talk = 0; talk < 6; talk++)
		{
			Do("click 720 350", "wait 5");
			// Hints are capped: talk 0 expects hints "0" and leaves the counters at (1,1), while
			// talk 5 expects "5" and leaves them at (5,4). After each talk the player returns to
			// (2.8,0.5).
			Assert.Equal(Line("3", "extraDialogue", Math.Min(talk, 5).ToString()), Dialogue);
			Talk();
			Do("wait 1.5");
			Assert.Equal(new Vector2(2.8f, 0.5f), (Vector2)Player.transform.position);
			Assert.Equal((Math.Min(talk + 1, 5), Math.Min(talk + 1, 4)), (Player._hintsExtra, Player._hintsSimilar));
		}
		// A close item after the talks plays the similarAnswer scene for hints "4" and leaves the
		// counters unchanged.
		Do("click 380 450", "wait 3", "click 720 350", "wait 6");
		Assert.Equal(Line("3", "similarAnswer", "4"), Dialogue);
		Talk();
		Assert.Equal((5, 4), (Player._hintsExtra, Player._hintsSimilar));
	}

	[Fact]
	public void Right_answer_moves_to_the_next_day_with_its_music_and_title()
	{
		StartDay(1);
		// The right answer removes the item and its highlight, clears the selection and the
		// visitor, and then moves to day 2.
		Do("click 150 100", "wait 3", "click 720 350", "wait 5");
		Assert.Equal(Line("1", "rightAnswer"), Dialogue);
		Talk();
		Assert.Equal("", Visitor);
		Do("wait 1.5");
		Assert.Equal(2, GM._currentDay);
		Assert.Null(GameObject.Find("photo"));
		Assert.Null(GameObject.Find("photo highlight"));
		Assert.Null(Items._selectedItemId);
		Assert.Equal("Day 2", Text("TitleText"));
		Do("wait 2");
		Assert.Equal("DAY2", Music);
		Assert.Equal("Lily", Visitor);
		// A fadeInPanel event played as the title cutscene advances the day once more.
		PlayOnTitlePanel("<Event type=\"fadeInPanel\" waitForInput=\"false\" />");
		Do("wait 1.5");
		Assert.Equal(3, GM._currentDay);
	}

	[Fact]
	public void Day_three_right_answer_resets_the_hint_counters()
	{
		StartDay(3);
		Do("click 720 350", "wait 5");
		Talk();
		// One talk raises the counters to (1,1). The right answer then moves to day 4 and sets
		// both counters back to 0.
		Do("click 350 100", "wait 3", "click 720 350", "wait 5");
		Talk();
		Do("wait 1.5");
		Assert.Equal((4, 0, 0), (GM._currentDay, Player._hintsExtra, Player._hintsSimilar));
	}

	[Fact]
	public void Day_five_closes_with_its_cutscene_then_the_credits()
	{
		StartDay(5);
		// After day 5's right answer, one click leads straight into day 6's initialDialogue and
		// then into the Credits scene.
		Do("click 480 450", "wait 3", "click 720 350", "wait 6");
		Assert.Equal(Line("5", "rightAnswer"), Dialogue);
		Do("click 400 100", "wait 1");
		Assert.Equal(Line("6", "initialDialogue"), Dialogue);
		Talk();
		Do("wait 1.5");
		Assert.Equal("Credits", Engine.SceneName);
	}

	[Fact]
	public void Each_day_shows_only_its_visitor()
	{
		for (int day = 1; day <= 5; day++)
		{
			// StartDay boots the game again on each pass, so every day starts fresh.
			StartDay(day);
			Assert.Equal(Scenes.Visitors[day - 1], Visitor);
		}
	}

	[Fact]
	public void Close_up_panel_opens_and_closes_by_both_buttons()
	{
		StartDay(1);
		Do("press Painting");
		var panel = GameObject.Find("PaintingPanel");
		Assert.True(panel.activeSelf && GM._cannotMovePlayer);
		Do("press Close");
		// Close hides the panel and its ShowItem child and frees movement again; Back also closes
		// the panel.
		Assert.False(panel.activeSelf || panel.transform.Find("ShowItem").gameObject.activeSelf || GM._cannotMovePlayer);
		Do("press Painting", "press Back");
		Assert.False(panel.activeSelf);
	}

	/// <summary>
	/// This subclass gives CallFunction a public method that it can find by name.
	/// </summary>
	public class Probe : CutsceneManager
	{
		public object[] Got;
		public void Name(float number, string text) => Got = new object[] { number, text };
	}

	[Fact]
	public void Call_function_calls_a_method_by_name_with_float_and_string_arguments()
	{
		Game.Boot();
		var probe = Manager.AddComponent<Probe>();
		probe.CallFunction("Name(1.5,'x')");
		// "1.5" arrives as a float, and the single-quoted argument arrives wrapped in double
		// quotes rather than stripped.
		Assert.Equal(new object[] { 1.5f, "\"x\"" }, probe.Got);
	}

	[Fact]
	public void Shipped_cutscenes_load_and_name_only_existing_resources()
	{
		var titles = CutsceneInstance.Load(Path.Combine(Resources, "Titles.xml"));
		Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, titles._objList.Select(c => c._id));
		// Assert.Subset requires days 1 to 5 to be among the dialogue ids; other ids, such as day
		// 6, are allowed.
		Assert.Subset(Dialogues._objList.Select(c => c._id).ToHashSet(), new[] { "1", "2", "3", "4", "5" }.ToHashSet());
		var events = titles._objList.Concat(Dialogues._objList).SelectMany(c => c._scene).SelectMany(s => s._event).ToList();
		// Builds the expected paths: images at the root as .png, switchMusic audio under Music and
		// other audio under Sounds. A bgmWithIntro entry expands into its _intro and _loop files.
		var files = events.Where(e => e._imgLink != null).Select(e => e._imgLink + ".png")
			.Concat(events.Where(e => e._audioSrc != null).Select(e => (e._type == "switchMusic" ? "Music/" : "Sounds/") + e._audioSrc + ".wav"))
			.Concat(events.Where(e => e._bgmSrc != null).SelectMany(e => e._type == "bgmWithIntro"
				? new[] { "Music/" + e._bgmSrc + "_intro.wav", "Music/" + e._bgmSrc + "_loop.wav" } : new[] { "Music/" + e._bgmSrc + ".wav" }));
		// The failure message names the path that is missing.
		Assert.All(files, f => Assert.True(File.Exists(Path.Combine(Resources, f)), f));
	}
}
