/*
 * Drives the game through the shared Start harness and the Play helpers, with one test per job.
 * Each test starts fresh with Start.Begin or Play.Playfield, feeds key, wait, walk, hold and type
 * commands, and then checks either the text screen, read by object name through Play.Line and
 * Play.Count, or the engine's fields directly. The tests share scenes and the engine clock, so
 * they run one at a time and none of them relies on state left by another. Seconds turns HUD time
 * strings into seconds, and RunEnds advances play until a collection run finishes.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, played through the start's scenes and commands.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Splits an m:ss.ff HUD time at the colon and adds sixty seconds per minute to the seconds
	/// part, so "1:15.00" gives 60 + 15 = 75. The invariant culture keeps the decimal point
	/// readable on any locale. A string without a colon throws on parts[1].
	/// </summary>
	static float Seconds(string time)
	{
		var parts = time.Split(':');
		return int.Parse(parts[0]) * 60 + float.Parse(parts[1], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Plays on until the run is over.
	/// </summary>
	static WorldAvatar RunEnds(GameEngine engine)
	{
		// Steps play in 0.1 s waits while a collection run is active; if isCollecting never
		// clears, this loop does not return.
		while (engine.isCollecting)
			Start.Command("wait 0.1");
		// Returns the avatar of the last non-null world entry, which in these tests is the world
		// the run just made. Destroyed slots are null and are skipped, and Last throws if every
		// entry is null.
		return engine.worldInstances.Last(w => w != null).GetComponentInChildren<WorldAvatar>();
	}

	[Fact]
	public void Job01_SplashFadesInItsTextFadesOutAndLoadsTheMenu()
	{
		Start.Begin();
		// Times add up from the begin. At 1.8 s the splash text is at alpha 0.40 and no Fader line
		// exists yet. At 2.1 s the fader shows, starting near alpha 0. At 4.8 s the splash is
		// still loaded, and by 5.3 s the menu is.
		var screen = Play.Keys("wait 1.8");
		Assert.Equal("Splash (alpha 0.40)", Play.Line(screen, "Splash Text"));
		Assert.Null(Play.Line(screen, "Fader"));
		screen = Play.Keys("wait 0.3");
		Assert.StartsWith("(alpha 0.0", Play.Line(screen, "Fader"));
		Assert.StartsWith("== Splash", Play.Keys("wait 2.7"));
		Assert.StartsWith("== Menu", Play.Keys("wait 0.5"));

		// On a fresh begin, Escape skips the splash and reaches the menu within 1.5 s instead of
		// 5.3 s.
		Start.Begin();
		Assert.StartsWith("== Menu", Play.Keys("Escape", "wait 1.5"));
	}

	[Fact]
	public void Job02_TitleMenuSpaceLoadsTheIntroEscapeAndExitQuit()
	{
		// Space on the splash reaches the menu, and a second Space loads the intro.
		Start.Begin();
		Assert.StartsWith("== Menu", Play.Keys("Space", "wait 1.5"));
		Assert.StartsWith("== Intro", Play.Keys("Space", "wait 1.5"));

		// Escape on the menu sets Engine.quit. The next block checks that the flag starts false on
		// a fresh begin and that calling Exit directly sets it.
		Start.Begin();
		Play.Keys("Space", "wait 1.5", "Escape");
		Assert.True(Engine.quit);

		Start.Begin();
		Play.Keys("Space", "wait 1.5");
		Assert.False(Engine.quit);
		Object.FindObjectOfType<SceneManager>().Exit();
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Job03_IntroSpaceLoadsThePlayfieldAndHideHidesIt()
	{
		Start.Begin();
		var screen = Play.Keys("Space", "wait 1.5", "Space", "wait 1.5");
		Assert.Contains("[Intro Panel]", screen);
		// Hide is called directly, outside any key, and every Intro line must leave the screen.
		// The "== Intro" scene header is cut out first because the scene itself stays loaded.
		Object.FindObjectOfType<IntroManager>().Hide();
		Assert.DoesNotContain("Intro", Play.Keys("wait 0.1").Replace("== Intro", ""));

		Start.Begin();
		// A third Space, pressed on the intro, loads the playfield scene.
		Assert.StartsWith("== Playfield", Play.Keys("Space", "wait 1.5", "Space", "wait 1.5", "Space", "wait 1.5"));
	}

	[Fact]
	public void Job04_SceneLoadingFadesOutThenLoadsWithTheLoadingBar()
	{
		Start.Begin();
		Play.Keys("Space", "wait 1.5");
		// LoadScene is called statically while the menu is up. Half a second in, the fader alpha
		// sits between 0.4 and 0.5 and the loading panel shows; the intro is up within 1.2 s.
		SceneManager.LoadScene("Intro");
		var screen = Play.Keys("wait 0.5");
		// Characters 7 to 10 of the Fader line follow "(alpha ", so "(alpha 0.40" yields "0.40".
		Assert.InRange(float.Parse(Play.Line(screen, "Fader").Substring(7, 4), CultureInfo.InvariantCulture), 0.4f, 0.5f);
		Assert.Contains("[Loading Panel]", screen);
		Assert.StartsWith("== Intro", Play.Keys("wait 0.7"));

		// With the SceneManager object destroyed, the static LoadScene still works, and a
		// SceneManager exists again right after the call.
		Object.Destroy(Object.FindObjectOfType<SceneManager>().gameObject);
		Play.Keys("wait 0.1");
		Assert.Null(Object.FindObjectOfType<SceneManager>());
		SceneManager.LoadScene("Menu");
		Assert.NotNull(Object.FindObjectOfType<SceneManager>());
		// Setting and then clearing the progress mid-load does not stop the menu from loading.
		SceneManager.SetLoadingProgress(0.4f);
		SceneManager.ClearLoadingProgress();
		Assert.StartsWith("== Menu", Play.Keys("wait 1.5"));

		// Progress 0.4 shows the loading panel with the bar text "40", a percentage. Clearing the
		// progress removes every Loading line.
		SceneManager.SetLoadingProgress(0.4f);
		screen = Start.Screen();
		Assert.Contains("[Loading Panel]", screen);
		Assert.Equal("40", Play.Line(screen, "Loading Bar"));
		SceneManager.ClearLoadingProgress();
		Assert.DoesNotContain("Loading", Start.Screen());

		// IsLevelReady is true for a known scene name and false for an unknown one.
		Assert.True(SceneManager.IsLevelReady("Playfield"));
		Assert.False(SceneManager.IsLevelReady("Nowhere"));
	}

	[Fact]
	public void Job05_PauseStopsTimeSpaceResumesEscapeGoesToTheMenu()
	{
		Play.Playfield();
		// Escape on the playfield pauses the game: timeScale drops to 0, and the Level Time line
		// is unchanged after a second of waiting.
		var screen = Play.Keys("Escape");
		Assert.Contains("[Pause Panel]", screen);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(Play.Line(screen, "Level Time"), Play.Line(Play.Keys("wait 1"), "Level Time"));

		// Space resumes play and sets timeScale back to 1.
		screen = Play.Keys("Space", "wait 1");
		Assert.DoesNotContain("[Pause Panel]", screen);
		Assert.Equal(1, Time.timeScale);

		// The first Escape pauses again and the second leaves for the menu, with timeScale
		// restored to 1 so the menu is not left frozen.
		Assert.StartsWith("== Menu", Play.Keys("Escape", "Escape", "wait 1.5"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Job06_PlayfieldStartsWithThreeElementTypesAndThreeDais()
	{
		var engine = Play.Playfield();
		var screen = Start.Screen();
		// Each of the three starting types totals 50 across its instances, and the HUD count for
		// it reads "50".
		for (int type = 0; type < 3; type++) {
			Assert.Equal(50, engine.elementInstances[type].Sum(e => e.GetComponent<ElementAvatar>().quantity));
			Assert.Equal("50", Play.Count(screen, engine.GetElementName(type)));
		}
		Assert.All(engine.elementInstances.SelectMany(list => list), element => {
			Assert.InRange(element.transform.position.x, -100, 100);
			Assert.InRange(element.transform.position.z, -100, 100);
		});
		// Three dais stand at the GetWorldDaisPosition of their slot index. Three of the 28 types
		// start discovered.
		Assert.Equal(3, engine.worldDaisInstances.Count);
		for (int slot = 0; slot < 3; slot++)
			Assert.Equal(engine.GetWorldDaisPosition(slot), engine.worldDaisInstances[slot].transform.position);
		Assert.Equal("3/28", Play.Line(screen, "Discovered"));
	}

	[Fact]
	public void Job07_ElementsDriftToTheirNoiseSpotsAndShowAtTheCubeRootOfTheirQuantity()
	{
		var engine = Play.Playfield();
		// After 10 s every element is within 1 unit of its GetDesiredPosition, within ±100 on x,
		// and between 0.9 and 2.1 in height.
		Play.Keys("wait 10");
		Assert.All(engine.elementInstances.SelectMany(list => list), element => {
			var position = element.transform.position;
			Assert.InRange((element.GetComponent<ElementAvatar>().GetDesiredPosition() - position).magnitude, 0, 1);
			Assert.InRange(position.x, -100, 100);
			Assert.InRange(position.y, 0.9f, 2.1f);
		});
		var avatar = engine.elementInstances[Elements.Body][0].GetComponent<ElementAvatar>();
		// A quantity of 8 scales the element's root to 2, its cube root, to three decimal places.
		avatar.quantity = 8;
		Play.Keys("wait 0.1");
		Assert.Equal(2, avatar.root.transform.localScale.x, 3);
		// The generator state moves on during the 0.1 s of play between the two draws.
		var draw = Random.value;
		Play.Keys("wait 0.1");
		Assert.NotEqual(draw, Random.value);
	}

	[Fact]
	public void Job08_KeyOneStartsARunWhoseTimeCountsDown()
	{
		var engine = Play.Playfield();
		// Alpha1 starts a run with 15 s on the clock, and one second later the clock reads 14;
		// both values are parsed through Seconds.
		Assert.Equal(15, Seconds(Play.Line(Play.Keys("Alpha1"), "Run Time")), 2);
		Assert.True(engine.isCollecting);
		Assert.Equal(14, Seconds(Play.Line(Play.Keys("wait 1"), "Run Time")), 1);
	}

	[Fact]
	public void Job09_DuringARunTouchingAnElementCollectsItWithARisingSound()
	{
		var engine = Play.Playfield();
		// "walk Spirit" walks the player into Spirit during the run. Between 1 and 50 Spirit is
		// collected, and the HUD, elementCounts and the summed instance quantities all drop by
		// that amount.
		var screen = Play.Keys("Alpha1", "walk Spirit");
		var collected = engine.collectedElements[Elements.Spirit];
		Assert.InRange(collected, 1, 50);
		Assert.Equal((50 - collected).ToString(), Play.Count(screen, "Spirit"));
		Assert.Equal(50 - collected, engine.elementCounts[Elements.Spirit]);
		Assert.Equal(50 - collected, engine.elementInstances[Elements.Spirit].Sum(e => e.GetComponent<ElementAvatar>().quantity));
		// The collect sound's pitch rises 0.01 per pickup in this collection, so a fifth pickup
		// plays at 1.05. Its one-shot object is gone 0.3 s later.
		var sound = Engine.objects.Last(o => o.name == "One Shot Audio - Collect").GetComponent<AudioSource>();
		Assert.True(sound.isPlaying);
		Assert.Equal(1 + engine.countThisCollection * 0.01f, sound.pitch, 4);
		Play.Keys("wait 0.3");
		Assert.DoesNotContain(sound.gameObject, Engine.objects);
	}

	[Fact]
	public void Job10_OutsideARunTwoTouchingElementsOfOneTypeMerge()
	{
		var engine = Play.Playfield();
		var a = engine.elementInstances[Elements.Soul][0].GetComponent<ElementAvatar>();
		var b = engine.elementInstances[Elements.Soul][1].GetComponent<ElementAvatar>();
		int quantity = a.quantity + b.quantity;
		// Two Soul elements get the same seed and position so that they touch outside a run.
		// Either one may survive, so the kept one is picked by isConsumed.
		b.seed = a.seed;
		b.root.transform.position = a.root.transform.position;
		var screen = Play.Keys("wait 0.1");
		var kept = a.isConsumed ? b : a;
		var gone = a.isConsumed ? a : b;
		Assert.False(kept.isConsumed);
		// The survivor holds both quantities, and the other's root leaves both the instance list
		// and the scene. The Soul total on the HUD stays 50.
		Assert.Equal(quantity, kept.quantity);
		Assert.DoesNotContain(gone.root, engine.elementInstances[Elements.Soul]);
		Assert.DoesNotContain(gone.root, Engine.objects);
		Assert.Equal("50", Play.Count(screen, "Soul"));
	}

	[Fact]
	public void Job11_WhenTheRunEndsItsElementsBecomeAWorldAboveTheFirstFreeDais()
	{
		var engine = Play.Playfield();
		Play.Keys("Alpha1", "walk Spirit", "walk Spirit");
		int[] collected = null;
		int pickups = 0;
		// Single frames are stepped so that the collected counts and pickup number read just
		// before the run ends are the ones the world receives.
		while (engine.isCollecting) {
			collected = (int[])engine.collectedElements.Clone();
			pickups = engine.countThisCollection;
			Engine.Frame(Start.step);
		}
		var avatar = engine.worldInstances[0].GetComponentInChildren<WorldAvatar>();
		var screen = Start.Screen();
		// The first world stands at slot 0 with a create effect and stores exactly the collected
		// counts, and the engine's collected array is cleared.
		Assert.Equal(engine.GetWorldPosition(0), engine.worldInstances[0].transform.position);
		Assert.Contains(Engine.objects, o => o.name == "Create Effect(Clone)");
		Assert.Equal(collected, avatar.storedElements);
		Assert.All(engine.collectedElements, left => Assert.Equal(0, left));
		// Content row 1 and the world colour follow the largest stored type; IndexOf finds the
		// first maximum, so the earlier type wins a tie. Product row 1 follows the largest rate.
		var mostStored = avatar.storedElements.ToList().IndexOf(avatar.storedElements.Max());
		Assert.Equal(engine.GetElementName(mostStored), Play.Line(screen, "Content 1 Name"));
		Assert.Equal(ElementColors.GetColor(mostStored), avatar.worldRenderer.material.color);
		Assert.Equal(engine.GetElementName(avatar.elementRates.ToList().IndexOf(avatar.elementRates.Max())), Play.Line(screen, "Product 1 Name"));
		// XP gains one per pickup, and the HUD shows XP divided by 20, so 3 pickups read "0.15".
		Assert.Equal(pickups, engine.xp);
		Assert.Equal((pickups / 20f).ToString("0.##", CultureInfo.InvariantCulture), Play.Line(screen, "Xp"));
		Assert.Contains("[Chapter 1 Panel]", screen);
		Assert.Equal("New World", Play.Line(screen, "World Name"));

		// A second run with the player lifted to height 100 still adds a world, making two.
		engine.playerController.transform.position = new Vector3(0, 100, 0);
		Play.Keys("Alpha1");
		RunEnds(engine);
		Assert.Equal(2, engine.worldCount);
	}

	[Fact]
	public void ALevelUpAddsADaisAndSaysSo()
	{
		var engine = Play.Playfield();
		// XP 19 plus the run's pickups reaches level 2. That adds a fourth dais at slot 3 and
		// posts the level message.
		engine.xp = 19;
		Play.Keys("Alpha1", "walk Spirit", "walk Spirit");
		RunEnds(engine);
		Assert.Equal(2, engine.level);
		Assert.Equal(4, engine.worldDaisInstances.Count);
		Assert.Equal(engine.GetWorldDaisPosition(3), engine.worldDaisInstances[3].transform.position);
		var screen = Start.Screen();
		Assert.Equal("2", Play.Line(screen, "Level"));
		Assert.Equal("You have reached level 2 and can create an additional world.", Play.Line(screen, "Message"));
	}

	[Fact]
	public void WithEveryDaisTakenKeyOneSaysSoInsteadOfStartingARun()
	{
		var engine = Play.Playfield();
		// Three runs fill the three starting dais in slot order.
		for (int slot = 0; slot < 3; slot++) {
			Play.Keys("Alpha1", "walk");
			RunEnds(engine);
			Assert.Equal(engine.GetWorldPosition(slot), engine.worldInstances[slot].transform.position);
		}
		// A fourth Alpha1 starts no run and posts the no-dais message, which is still up at 4.8 s
		// and gone by 5.1 s.
		var screen = Play.Keys("Alpha1");
		Assert.False(engine.isCollecting);
		Assert.Equal("Need an open dais to create a new world.", Play.Line(screen, "Message"));
		Assert.NotNull(Play.Line(Play.Keys("wait 4.8"), "Message"));
		Assert.Null(Play.Line(Play.Keys("wait 0.3"), "Message"));
	}

	[Fact]
	public void Job12_AWorldEmitsItsProductsAndDecaysWhileItCannotConsume()
	{
		var engine = Play.Playfield();
		Play.Keys("Alpha1", "walk Spirit");
		var avatar = RunEnds(engine);
		// A Fire rate of 1.5 yields one Fire element after a second, which also discovers a fourth
		// type.
		avatar.elementRates[Elements.Fire] = 1.5f;
		var screen = Play.Keys("wait 1");
		Assert.Equal(1, engine.elementCounts[Elements.Fire]);
		Assert.Equal("4/28", Play.Line(screen, "Discovered"));

		// With halfLife 1 and a Lava rate of -1 but no Lava to consume, the world is decaying
		// after one second with decayFactor 0.5, one half life.
		avatar.halfLife = 1;
		avatar.elementRates[Elements.Lava] = -1;
		Play.Keys("wait 1");
		Assert.True(avatar.isDecaying);
		Assert.Equal(0.5f, avatar.decayFactor, 2);
		// Five Lava units let the world consume again: decay stops, the factor returns to 1, and
		// at most three Lava remain after 3 s.
		for (int i = 0; i < 5; i++)
			engine.GenerateElement(Elements.Lava, new Vector3(), 1);
		Play.Keys("wait 3");
		Assert.False(avatar.isDecaying);
		Assert.Equal(1, avatar.decayFactor);
		Assert.InRange(engine.elementCounts[Elements.Lava], 0, 3);

		// A Water element placed at (80, 1, 80) ends within 2 units of a world whose Water rate is
		// -1 after 2.5 s.
		engine.GenerateElement(Elements.Water, new Vector3(80, 1, 80), 1);
		var water = engine.elementInstances[Elements.Water][0];
		avatar.elementRates[Elements.Water] = -1;
		Play.Keys("wait 2.5");
		Assert.InRange((water.transform.position - avatar.transform.position).magnitude, 0, 2);
	}

	[Fact]
	public void Job13_WalkingIntoAWorldShowsItsProductsAndContentsBySize()
	{
		var engine = Play.Playfield();
		// The world panel shows only while a world is current. Clearing currentWorld hides it, and
		// "walk world 0" brings it back.
		Assert.DoesNotContain("[World Panel]", Start.Screen());
		Play.Keys("Alpha1", "walk Spirit", "walk Body", "walk Body");
		var avatar = RunEnds(engine);
		Object.FindObjectOfType<WorldUI>().currentWorld = null;
		Assert.DoesNotContain("[World Panel]", Play.Keys("wait 0.1"));

		var screen = Play.Keys("walk world 0");
		Assert.Contains("[World Panel]", screen);
		Assert.Equal("New World", Play.Line(screen, "World Name"));
		// Nonzero rates and positive stores are sorted largest first, the order the panel rows
		// use.
		var rates = avatar.elementRates.Where(rate => rate != 0).OrderByDescending(rate => rate).ToArray();
		var stored = avatar.storedElements.Where(quantity => quantity > 0).OrderByDescending(quantity => quantity).ToArray();
		Assert.True(rates.Length > 1);
		// Rows 1 to 4 show a product name and a progress line exactly where a rate exists. The
		// rate is formatted #,##0.000, so 0.02 reads "0.020", and it matches the rate of the
		// element found by prefab name.
		for (int row = 0; row < 4; row++) {
			var name = Play.Line(screen, "Product " + (row + 1) + " Name");
			Assert.Equal(row < rates.Length, name != null);
			Assert.Equal(row < rates.Length, Play.Line(screen, "Product " + (row + 1) + " Progress") != null);
			if (name != null) {
				Assert.Equal(rates[row].ToString("#,##0.000"), Play.Line(screen, "Product " + (row + 1) + " Rate"));
				Assert.Equal(rates[row], avatar.elementRates[engine.elementPrefabs.ToList().FindIndex(p => p.name == name)]);
			}
			if (row < stored.Length)
				Assert.Equal(stored[row].ToString(), Play.Line(screen, "Content " + (row + 1) + " Quantity"));
		}
	}

	[Fact]
	public void Job14_KeyThreeSelectsTheNameAndEndingTheEditRenamesTheWorld()
	{
		var engine = Play.Playfield();
		Play.Keys("Alpha1", "walk Spirit");
		var avatar = RunEnds(engine);
		// Alpha3 selects the name field, and typing Gaia and ending the edit renames both the
		// world object and the HUD line.
		var screen = Play.Keys("Alpha3", "type Gaia", "wait 0.1");
		Assert.Equal("Gaia", avatar.name);
		Assert.Equal("Gaia", Play.Line(screen, "World Name"));
	}

	[Fact]
	public void Job15_HoldingZeroDestroysTheWorldAndReleasesHalfItsStore()
	{
		var engine = Play.Playfield();
		Play.Keys("Alpha1", "walk Spirit", "walk Spirit");
		var avatar = RunEnds(engine);
		// The Spirit on the field and in the world's store are read before the destroy so that the
		// release can be checked afterwards.
		int spirit = engine.elementCounts[Elements.Spirit], stored = avatar.storedElements[Elements.Spirit];
		// Holding Alpha0 for 1 s shows 0.33, a third of the hold, and letting go drops it to 0.
		var screen = Play.Keys("walk world 0", "hold Alpha0 1");
		Assert.Equal("0.33", Play.Line(screen, "Destroy"));
		Assert.Equal("0", Play.Line(Play.Keys("wait 0.1"), "Destroy"));

		// A 3.5 s hold destroys the world. The panel closes, an explosion spawns, and the field
		// gains half the Spirit store under integer division, so 5 stored gives 2. Slot 0 turns
		// null, and the next run reuses it.
		screen = Play.Keys("hold Alpha0 3.5");
		Assert.DoesNotContain("[World Panel]", screen);
		Assert.Contains(Engine.objects, o => o.name == "Explosion(Clone)");
		Assert.Equal((spirit + stored / 2).ToString(), Play.Count(screen, "Spirit"));
		Assert.Null(engine.worldInstances[0]);
		Play.Keys("Alpha1", "walk");
		RunEnds(engine);
		Assert.Equal(engine.GetWorldPosition(0), engine.worldInstances[0].transform.position);
	}

	[Fact]
	public void ReleasingAWorldGivesBackHalfOfEachStoreInBatchesOfAboutATwentieth()
	{
		var engine = Play.Playfield();
		Play.Keys("Alpha1", "walk Spirit");
		var avatar = RunEnds(engine);
		// With 100 Soul stored, release adds 50 in new elements: sixteen of 3 and then one of 2.
		avatar.storedElements[Elements.Soul] = 100;
		var before = engine.elementInstances[Elements.Soul].Count;
		avatar.ReleaseAllElements();
		var released = engine.elementInstances[Elements.Soul].Skip(before).Select(e => e.GetComponent<ElementAvatar>().quantity);
		Assert.Equal(Enumerable.Repeat(3, 16).Concat(new[] { 2 }), released);
	}

	[Fact]
	public void Job16_TheHudListsElementsByCountWithTimeLevelXpAndDiscoveries()
	{
		var engine = Play.Playfield();
		var screen = Start.Screen();
		// At start, Element row 1's icon is Spirit and no fourth row shows. The level time matches
		// timeSinceLevelLoad to one decimal place.
		Assert.Equal("Spirit", Play.Line(screen, "Element 1 Icon"));
		Assert.Null(Play.Line(screen, "Element 4 Name"));
		Assert.DoesNotContain("Element 4 Icon", screen);
		Assert.Equal("0:15.00", Play.Line(screen, "Run Time"));
		Assert.Equal("1", Play.Line(screen, "Level"));
		Assert.Equal("0", Play.Line(screen, "Xp"));
		Assert.Equal(Time.timeSinceLevelLoad, Seconds(Play.Line(screen, "Level Time")), 1);
		Assert.Equal("3/28", Play.Line(screen, "Discovered"));

		// 1234 Fire moves Fire to the top row with a thousands separator, and XP 10 divided by 20
		// shows "0.5".
		engine.GenerateElement(Elements.Fire, new Vector3(), 1234);
		engine.xp = 10;
		screen = Play.Keys("wait 0.1");
		Assert.Equal("Fire", Play.Line(screen, "Element 1 Name"));
		Assert.Equal("1,234", Play.Line(screen, "Element 1 Quantity"));
		Assert.Equal("Fire", Play.Line(screen, "Element 1 Icon"));
		Assert.Equal("0.5", Play.Line(screen, "Xp"));
	}

	[Fact]
	public void Job17_EachTypeIsDiscoveredOnceAndSeeingAllWins()
	{
		var engine = Play.Playfield();
		// Spirit is already discovered and Fire counts once despite two spawns, giving 4/28.
		// Spawning every type then reaches 28/28 and shows the win panel.
		engine.GenerateElement(Elements.Spirit, new Vector3(), 1);
		engine.GenerateElement(Elements.Fire, new Vector3(), 1);
		engine.GenerateElement(Elements.Fire, new Vector3(), 1);
		var screen = Play.Keys("wait 0.1");
		Assert.Equal("4/28", Play.Line(screen, "Discovered"));
		Assert.DoesNotContain("[Win Panel]", screen);
		for (int type = 0; type < engine.ElementCount; type++)
			engine.GenerateElement(type, new Vector3(), 1);
		screen = Play.Keys("wait 0.1");
		Assert.Equal("28/28", Play.Line(screen, "Discovered"));
		Assert.Contains("[Win Panel]", screen);
	}

	[Fact]
	public void Job18_TimeLengthensTheRunAndSpaceSpeedsThePlayer()
	{
		var engine = Play.Playfield();
		// 400 Time lengthens the run clock to 1:15.00, and 40 Space sets both walk and run speed
		// to 7.
		engine.GenerateElement(Elements.Time, new Vector3(), 400);
		engine.GenerateElement(Elements.Space, new Vector3(), 40);
		Assert.Equal("1:15.00", Play.Line(Play.Keys("wait 0.1"), "Run Time"));
		Assert.Equal(7, engine.playerController.m_WalkSpeed, 4);
		Assert.Equal(7, engine.playerController.m_RunSpeed, 4);
	}

	[Fact]
	public void Job19_RotatorTurnsItsObjectAboutYAtAngleSpeed()
	{
		Start.Begin();
		var rotator = new GameObject("Spinner").AddComponent<Rotator>();
		// 90 degrees per second for one second is a quarter turn about Y, whose quaternion has y
		// and w both about 0.7071, the sine and cosine of 45 degrees.
		rotator.angleSpeed = 90;
		Play.Keys("wait 1");
		Assert.Equal(0.7071f, rotator.transform.localRotation.y, 3);
		Assert.Equal(0.7071f, rotator.transform.localRotation.w, 3);
	}

	[Fact]
	public void Job20_PlaySoundPlaysOnceOnAnObjectThatGoesAfterTheClip()
	{
		Start.Begin();
		var clip = new AudioClip { name = "Chime", length = 1 };
		// The AudioSource sits at the given point with the given volume and spatial blend. With a
		// 1 s clip its object still exists at 1 s and is gone by 1.1 s.
		SoundManager.PlaySound(clip, new Vector3(1, 2, 3), 0.5f, 0.7f);
		var sound = Object.FindObjectOfType<AudioSource>();
		Assert.Same(clip, sound.clip);
		Assert.True(sound.isPlaying);
		Assert.Equal(0.5f, sound.volume);
		Assert.Equal(0.7f, sound.spatialBlend);
		Assert.Equal(new Vector3(1, 2, 3), sound.transform.position);
		Play.Keys("wait 1");
		Assert.Contains(sound.gameObject, Engine.objects);
		Play.Keys("wait 0.1");
		Assert.DoesNotContain(sound.gameObject, Engine.objects);
	}

	[Fact]
	public void Job21_FloatHelpersDoWhatTheirNamesSay()
	{
		// 1e19 has a fraction of 0 because a float that large holds no fractional bits.
		Assert.Equal(0.25f, 3.25f.Fraction());
		Assert.Equal(0, 1e19f.Fraction());
		Assert.True(1f.Approximately(1.000001f));
		Assert.False(1f.Approximately(1.001f));
		// The bounded helpers stop at their bound: 5 - 4 floors at 2, 5 + 4 caps at 6, and
		// AddWithinRange clamps to 0 through 1.
		Assert.Equal(2, 5f.SubtractToMinimum(4, 2));
		Assert.Equal(6, 5f.AddToMaximum(4, 6));
		Assert.Equal(1, 0.8f.AddWithinRange(0.5f, 0, 1));
		Assert.Equal(0, 0.2f.AddWithinRange(-0.5f, 0, 1));
		// Angles are in degrees. (0, 1) points to 90, going from 350 to 10 differs by -20, and 270
		// normalizes to -90.
		Assert.Equal(90, new Vector2 { y = 1 }.ToAngle(), 3);
		Assert.Equal(-20, 350f.GetAngleDifference(10), 3);
		Assert.Equal(-90, 270f.NormalizeAngle(), 3);
		// Pulse(1, 0, 10, t) gives 5 at t = 0 and the peak of 10 at t = 0.25.
		Assert.Equal(5, FloatExtensions.Pulse(1, 0, 10, 0), 3);
		Assert.Equal(10, FloatExtensions.Pulse(1, 0, 10, 0.25f), 3);
		// -370 wraps to -10 inside -360 to 360, while 90 clamps to 45.
		Assert.Equal(-10, FloatExtensions.ClampAngle(-370, -360, 360));
		Assert.Equal(45, FloatExtensions.ClampAngle(90, 0, 45));
	}
}
