// The start: loads the menu, then plays the game from typed commands, one a line, until the input
// ends or the game quits. Screen pixels run from (0, 0) at the bottom left to (800, 600).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	public const string Help = "commands: click X Y, hover X Y, press NAME, wait SECONDS, look";

	public static void Boot()
	{
		Scenes.Register();
		Engine.LoadFirstScene("Menu");
		Engine.Step();
	}

	public static string Execute(string line)
	{
		var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		try
		{
			switch (words.FirstOrDefault())
			{
				case null: return "";
				case "click":
					Point(words[1]);
					Engine.SetButton(true);
					Engine.Step();
					Engine.SetButton(false);
					Engine.Step();
					return "";
				case "hover":
					Point(words[1]);
					Engine.Step();
					return "";
				case "press": return Press(words[1]);
				case "wait":
					Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					return "";
				case "look": return Look();
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { }
		return Help;
	}

	static void Point(string xy)
	{
		var p = xy.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		Engine.MovePointer(p[0], p[1]);
	}

	static bool Visible(GameObject g) => g.GetComponent<Button>() is Button b && b.enabled && g.GetComponent<Image>()?.enabled != false;

	static string Press(string name)
	{
		var button = Engine.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && Visible(g));
		if (button == null) return "no button " + name + " on screen";
		button.GetComponent<Button>().onClick.Invoke();
		Engine.Step();
		return "";
	}

	static string Shown(TMP_Text text) => text.color.a <= 0 ? "" : text.text.Substring(0, Math.Min(text.maxVisibleCharacters, text.text.Length));

	static string Screen(GameObject g)
	{
		var p = Camera.main.WorldToScreenPoint(g.transform.position);
		return FormattableString.Invariant($"({p.x:0}, {p.y:0})");
	}

	/// <summary>What a player would see: one line a thing that is on screen.</summary>
	public static string Look()
	{
		var lines = new List<string> { "scene: " + Engine.SceneName };
		var manager = GameObject.FindWithTag("GameManager");
		var game = manager?.GetComponent<GameManager>();
		if (game != null) lines.Add("day: " + game._currentDay);
		var player = GameObject.FindWithTag("Player");
		if (player != null)
			lines.Add("player: at " + Screen(player) + (player.GetComponent<Animator>().GetBool("Walk") ? ", walking" : ", standing"));
		var visitor = Scenes.Visitors.FirstOrDefault(v => GameObject.FindWithTag(v) != null);
		if (visitor != null) lines.Add("visitor: " + visitor + " at " + Screen(GameObject.Find("Npc")));
		var dialogue = GameObject.FindWithTag("DialogText")?.GetComponent<TMP_Text>();
		if (dialogue != null) lines.Add("dialogue: " + GameObject.FindWithTag("CharacterName").GetComponent<TMP_Text>().text + ": " + Shown(dialogue));
		var title = GameObject.FindWithTag("TitleText")?.GetComponent<TMP_Text>();
		if (title != null && Shown(title) != "") lines.Add("title: " + Shown(title));
		var description = GameObject.FindWithTag("Item Description")?.GetComponent<TMP_Text>();
		if (description != null) lines.Add("description: " + description.text);
		var items = manager?.GetComponent<ItemManager>();
		if (items != null && items._selectedItemId != null) lines.Add("selected: " + items._selectedItemId);
		if (GameObject.Find("ShowItemButton") is GameObject show && Visible(show)) lines.Add("show item: shown");
		var things = Engine.AllObjects.Where(g => g.activeInHierarchy && (g.GetComponent<Item>() != null || g.GetComponent<InteractiveObject>() != null))
			.Select(g => (g.GetComponent<Item>()?._itemId ?? g.name) + " " + Screen(g)).ToList();
		if (things.Count > 0) lines.Add("things: " + string.Join(", ", things));
		var buttons = Engine.AllObjects.Where(g => g.activeInHierarchy && Visible(g))
			.Select(g => g.name + (g.GetComponent<Collider2D>() != null ? " " + Screen(g) : "")).ToList();
		if (buttons.Count > 0) lines.Add("buttons: " + string.Join(", ", buttons));
		var audio = manager?.GetComponent<AudioPlayer>();
		if (audio != null)
			lines.Add("music: " + string.Join(", ", new[] { audio._bgmSourceIntro, audio._bgmSource }.Where(s => s.isPlaying).Select(s => s.clip.name).DefaultIfEmpty("none")));
		return string.Join(Environment.NewLine, lines);
	}
}

public static class Program
{
	public static void Main()
	{
		Game.Boot();
		Console.WriteLine("The menu is open. " + Game.Help);
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			string output = Game.Execute(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		if (Engine.HasQuit) Console.WriteLine("The game has quit.");
	}
}
