using System.Linq;
using UnityEngine;

// The scenes and the engine's clock are shared, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's commands, as a player types them.
/// </summary>
static class Play
{
	public static string Keys(params string[] commands)
	{
		foreach (var command in commands)
			Start.Command(command);
		return Start.Screen();
	}

	/// <summary>
	/// From the splash through the menu and the intro to the playfield, on a fixed seed.
	/// </summary>
	public static GameEngine Playfield()
	{
		Start.Begin();
		UnityEngine.Random.InitState(7);
		Keys("Space", "wait 1.5", "Space", "wait 1.5", "Space", "wait 1.5");
		return Object.FindObjectOfType<GameEngine>();
	}

	/// <summary>
	/// What the screen shows for the named object, or null when it shows nothing for it.
	/// </summary>
	public static string Line(string screen, string name)
	{
		var line = screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
		return line == null ? null : line.Substring(name.Length + 2);
	}

	/// <summary>
	/// The quantity that the HUD shows for the named element.
	/// </summary>
	public static string Count(string screen, string element)
	{
		for (int row = 1; Line(screen, "Element " + row + " Name") != null; row++)
			if (Line(screen, "Element " + row + " Name") == element)
				return Line(screen, "Element " + row + " Quantity");
		return null;
	}
}
