// The start: a console program that does the engine's part for the scripts in src/, on the plain
// stand-in for the engine in stubs/. It builds the four scenes, then plays one command a line from
// standard input and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Start
{
	public const float step = 1f / 30;

	public static void Main()
	{
		Begin();
		Console.WriteLine(Screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Command(line.Trim());
			Console.WriteLine(Screen());
		}
	}

	public static void Begin()
	{
		Scenes.Register();
		Engine.Play("Splash");
	}

	/// <summary>
	/// A key's name, hold KEY SECONDS, wait SECONDS, walk [NAME | world N] or type TEXT.
	/// </summary>
	public static void Command(string line)
	{
		var words = line.Split(' ');
		if (words[0] == "wait")
			Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
		else if (words[0] == "hold" && IsKey(words[1])) {
			Engine.Hold(Key(words[1]), true);
			Wait(float.Parse(words[2], CultureInfo.InvariantCulture));
			Engine.Hold(Key(words[1]), false);
		}
		else if (words[0] == "walk")
			Walk(words.Skip(1).ToArray());
		else if (words[0] == "type")
			Type(line.Substring(4).Trim());
		else if (IsKey(words[0])) {
			Engine.Press(Key(words[0]));
			Engine.Frame(step);
		}
		else
			Console.WriteLine("Unknown command: " + line);
	}

	static bool IsKey(string name)
	{
		return Enum.GetNames(typeof(KeyCode)).Contains(name);
	}

	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name);
	}

	static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / step) && !Engine.quit; i++)
			Engine.Frame(step);
	}

	/// <summary>
	/// The player walks straight to the nearest element (of a type, if named) or to a world, until
	/// they touch or it is gone.
	/// </summary>
	static void Walk(string[] words)
	{
		var engine = UnityEngine.Object.FindObjectOfType<GameEngine>();
		if (engine == null || engine.elementInstances == null)
			return;
		var player = engine.playerController.gameObject;
		GameObject target = null;
		if (words.Length == 2 && words[0] == "world") {
			int slot = int.Parse(words[1]);
			if (slot < engine.worldInstances.Count && engine.worldInstances[slot] != null)
				target = engine.worldInstances[slot].GetComponentInChildren<WorldAvatar>().gameObject;
		}
		else {
			float nearest = float.MaxValue;
			for (int type = 0; type < engine.ElementCount; type++)
				if (words.Length == 0 || engine.GetElementName(type) == words[0])
					foreach (var element in engine.elementInstances[type])
						if ((element.transform.position - player.transform.position).magnitude < nearest) {
							nearest = (element.transform.position - player.transform.position).magnitude;
							target = element;
						}
		}
		for (int i = 0; target != null && i < 120 / step && Engine.objects.Contains(target) && !Engine.Touches(player, target); i++) {
			var from = player.transform.position;
			var to = target.transform.position;
			to.y = from.y;
			var distance = (to - from).magnitude;
			player.transform.position = Vector3.Lerp(from, to, engine.playerController.m_WalkSpeed * step * Time.timeScale / distance);
			Engine.Frame(step);
		}
		// One frame more, in which the HUD shows what the touch did.
		if (target != null)
			Engine.Frame(step);
	}

	/// <summary>
	/// The text goes into the selected name field and the edit ends, as the field's end-edit event
	/// calls RenameWorld.
	/// </summary>
	static void Type(string text)
	{
		var worldUI = UnityEngine.Object.FindObjectOfType<WorldUI>();
		if (worldUI != null && worldUI.nameInput.isFocused) {
			worldUI.nameInput.text = text;
			worldUI.nameInput.isFocused = false;
			worldUI.RenameWorld(text);
		}
	}

	/// <summary>
	/// The scene's name, then each shown panel and each active UI object by its object's name.
	/// </summary>
	public static string Screen()
	{
		var screen = new StringBuilder("== " + Engine.sceneName + "\n");
		foreach (var o in Engine.objects)
			if (o.activeInHierarchy) {
				var text = o.GetComponent<Text>();
				var slider = o.GetComponent<Slider>();
				var field = o.GetComponent<InputField>();
				var image = o.GetComponent<Image>();
				if (o.name.EndsWith("Panel"))
					screen.AppendLine("[" + o.name + "]");
				if (text != null && text.text != "")
					screen.AppendLine(o.name + ": " + text.text + Alpha(text.color));
				if (slider != null)
					screen.AppendLine(o.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
				if (field != null)
					screen.AppendLine(o.name + ": " + field.text);
				if (image != null && image.enabled)
					screen.AppendLine(o.name + ":" + (image.sprite == null ? "" : " " + image.sprite.name) + Alpha(image.color));
			}
		return screen.ToString();
	}

	static string Alpha(Color color)
	{
		return color.a < 1 ? " (alpha " + color.a.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "";
	}
}
