using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played through the start's scenes and commands.
/// </summary>
public class JobTests
{
	static float Seconds(string time)
	{
		var parts = time.Split(':');
		return int.Parse(parts[0]) * 60 + float.Parse(parts[1], CultureInfo.InvariantCulture);
	}

	[Fact]
	public void Job01_SplashFadesInItsTextFadesOutAndLoadsTheMenu()
	{
		Start.Begin();
		var screen = Play.Keys("wait 1.8");
		Assert.Equal("Splash (alpha 0.40)", Play.Line(screen, "Splash Text"));
		Assert.Null(Play.Line(screen, "Fader"));
		screen = Play.Keys("wait 0.3");
		Assert.StartsWith("(alpha 0.0", Play.Line(screen, "Fader"));
		Assert.StartsWith("== Splash", Play.Keys("wait 2.7"));
		Assert.StartsWith("== Menu", Play.Keys("wait 0.5"));

		Start.Begin();
		Assert.StartsWith("== Menu", Play.Keys("Escape", "wait 1.5"));
	}
}
