/*
 * Checks GameEngine and WorldAvatar rules directly: formula choice by priority, level thresholds,
 * dais and world placement, and imbuing a world with collected elements. The first three tests use
 * a bare GameEngine on a new object, while the last needs Play.Playfield for a loaded engine and
 * the world prefab.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void TheHighestPriorityFormulaMetWinsAndNoneMetGivesNull()
	{
		var engine = new GameObject("Game Engine").AddComponent<GameEngine>();
		// One count per each of the 28 types; all zeros meet no formula.
		var held = new int[28];
		Assert.Null(engine.GetFormulaMeetingCosts(held));
		held[Elements.Spirit] = 3;
		held[Elements.Soul] = 2;
		// 3 Spirit and 2 Soul select the priority 2 formula, which makes Fire.
		var formula = engine.GetFormulaMeetingCosts(held);
		Assert.Equal(2, formula.priority);
		Assert.Equal(Elements.Fire, formula.generatedElementType);
		Assert.False(new ElementFormula(0, Elements.Spirit, 1).MeetsCost(held));
	}

	[Fact]
	public void GetLevelFallsBetweenTheXpOfItsLevelAndTheNext()
	{
		var engine = new GameObject("Game Engine").AddComponent<GameEngine>();
		Assert.Equal(1, engine.GetLevel(0));
		for (int level = 1; level < 8; level++) {
			// Half an XP past a level's threshold and half an XP short of the next both give that
			// level.
			Assert.Equal(level, engine.GetLevel(engine.GetXpForLevel(level) + 0.5f));
			Assert.Equal(level, engine.GetLevel(engine.GetXpForLevel(level + 1) - 0.5f));
		}
	}

	[Fact]
	public void EachWorldSlotStandsAboveItsDais()
	{
		var engine = new GameObject("Game Engine").AddComponent<GameEngine>();
		for (int slot = 0; slot < 6; slot++) {
			var world = engine.GetWorldPosition(slot);
			var dais = engine.GetWorldDaisPosition(slot);
			Assert.Equal(dais.x, world.x);
			Assert.Equal(dais.z, world.z);
			Assert.True(world.y > dais.y);
			// Neighbouring dais stand 8 to 12 units apart.
			Assert.InRange((engine.GetWorldDaisPosition(slot + 1) - dais).magnitude, 8f, 12f);
		}
	}

	[Fact]
	public void ImbueTurnsCollectedElementsIntoRatesAndStoresTheirCosts()
	{
		var engine = Play.Playfield();
		var world = ((GameObject)Object.Instantiate(engine.worldPrefab, new Vector3(), Quaternion.identity)).GetComponentInChildren<WorldAvatar>();
		var collected = new int[28];
		collected[Elements.Spirit] = 4;
		collected[Elements.Soul] = 2;
		// 4 Spirit and 2 Soul give rates of 0.02 Fire and 0.01 Spirit and are stored as they are.
		// The input array is zeroed, and Spirit then Soul colour the world.
		world.Imbue(collected);
		Assert.Equal(0.02f, world.elementRates[Elements.Fire]);
		Assert.Equal(0.01f, world.elementRates[Elements.Spirit]);
		Assert.Equal(4, world.storedElements[Elements.Spirit]);
		Assert.Equal(2, world.storedElements[Elements.Soul]);
		Assert.All(collected, left => Assert.Equal(0, left));
		Assert.Equal(ElementColors.GetColor(Elements.Spirit), world.worldRenderer.material.color);
		Assert.Equal(ElementColors.GetColor(Elements.Soul), world.worldRenderer.material.colors["_Color2"]);
	}
}
