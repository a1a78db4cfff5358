/*
 * Models a world that turns spent elements into a steady flow of other elements. Imbue spends a
 * budget on each formula GameEngine reports as affordable, adding outputs to per-element rates and
 * costs to storedElements, then tints the material by the two most-stored elements. Each frame
 * Update accumulates fractional progress per element, generating a unit when progress passes 1 and
 * trying to consume one when a negative rate takes it below 0. A failed consumption sets
 * isDecaying, which halves decayFactor every halfLife seconds and so slows all rates. Success lets
 * decayFactor recover toward 1.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WorldAvatar : MonoBehaviour {
    /// <summary>
    /// These arrays are indexed by element type and sized to gameEngine.ElementCount.
    /// </summary>
    public float[] elementRates = null;
    public float[] partialElements = null;

	public int[] storedElements;

	public bool isDecaying;

	/// <summary>
	/// Measured in seconds: while the world is decaying, decayFactor halves once per halfLife.
	/// </summary>
	public float halfLife = 300;
	public float decayFactor = 1;
	public MeshRenderer worldRenderer;

	public GameEngine gameEngine;

    void Start () {
		gameEngine = FindObjectOfType<GameEngine>();

		// Arrays that Imbue has already filled before Start runs are kept.
		if (elementRates == null) {
			elementRates = new float[gameEngine.ElementCount];
		}

        if (partialElements == null) {
			partialElements = new float[gameEngine.ElementCount];
		}

		if (storedElements == null) {
			storedElements = new int[gameEngine.ElementCount];
		}
    }

    void Update () {
		for (int i = 0; i < elementRates.Length; i++) {
			// Example: with rate 2, decayFactor 1 and deltaTime 0.1, progress gains 0.2 per frame
			// and passes 1 after about six frames. At most one unit is generated per element per
			// frame.
			partialElements[i] += elementRates[i] * decayFactor * Time.deltaTime;

			if (partialElements[i] > 1) {
				gameEngine.GenerateElement(i, transform.position, 1);
                partialElements[i] -= 1;
			}
			else if (partialElements[i] < 0) {
				// For negative rates, progress is reset to 1 whether or not consumption succeeds,
				// so one unit is requested each time a full unit of progress drains.
				if (gameEngine.ConsumeElement(i, transform.position)) {
					isDecaying = false;
				}
				else {
					isDecaying = true;
				}

				partialElements[i] = 1;
			}
		}

		if (isDecaying) {
			// Example: after 300 seconds of continuous decay with halfLife 300, decayFactor has
			// fallen from 1 to 0.5.
			decayFactor *= Mathf.Pow(0.5f, Time.deltaTime / halfLife);
		}
		else if (decayFactor < 1) {
			// Dividing by the same per-frame factor reverses decay at the same rate. The value is
			// clamped at 1.
			decayFactor /= Mathf.Pow(0.5f, Time.deltaTime / halfLife);

			if (decayFactor > 1) {
				decayFactor = 1;
			}
		}
    }

	void OnCollisionEnter(Collision collision) {
		if (collision.collider.gameObject.layer == Layers.Player) {
			gameEngine.FocusWorld(this);
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == Layers.Player) {
			gameEngine.FocusWorld(this);
		}
	}
	
	public void Imbue(int[] elements) {
		// Imbue fetches gameEngine itself because it can run before Start.
		gameEngine = FindObjectOfType<GameEngine>();

		// elementRates and partialElements restart from zero on every Imbue. storedElements is
		// kept when its length matches ElementCount, so it accumulates across calls.
		elementRates = new float[gameEngine.ElementCount];
		partialElements = new float[gameEngine.ElementCount];

		if (elementRates == null || elementRates.Length != gameEngine.ElementCount) {
			elementRates = new float[gameEngine.ElementCount];
		}

		if (partialElements == null || partialElements.Length != gameEngine.ElementCount) {
			partialElements = new float[gameEngine.ElementCount];
		}

		if (storedElements == null || storedElements.Length != gameEngine.ElementCount) {
			storedElements = new int[gameEngine.ElementCount];
		}
		
		// The caller's elements array is reduced in place. The loop ends only when GameEngine
		// finds no formula the remainder can pay for. Example: if a formula costs 2 of type 0 and
		// produces 1 of type 1, a budget of 5 of type 0 runs it twice, leaving 1, with rates[1] =
		// 2 and stored[0] = 4.
		ElementFormula formula = gameEngine.GetFormulaMeetingCosts(elements);

		while(formula != null)
		{
			elementRates[formula.generatedElementType] += formula.generatedAmount;

			for (int i = 0; i < formula.cost.Length; i++) {
				ElementCost cost = formula.cost[i];

				elements[cost.elementType] -= cost.cost;

				if (cost.elementType >= storedElements.Length) {
					// Pauses the editor before the out-of-range write below.
					Debug.Break();
				}

                storedElements[cost.elementType] += cost.cost;
			}

			formula = gameEngine.GetFormulaMeetingCosts(elements);
		}

		//Calculate color, this is in theory kind of inefficient, unnecessarily calculated on every "Imbue", but, shut up.
		var list = new List<KeyValuePair<int, int>>();
        for (int i = 0; i < storedElements.Length; i++)
        {
            var quantity = storedElements[i];

            if (quantity > 0)
                list.Add(new KeyValuePair<int, int>(i, quantity));
        }
		// Sorts descending by stored amount, so list[0] is the most-stored element.
		list.Sort((i, j) => j.Value - i.Value);

		// A world that stores nothing keeps its prefab's colours.
		if (list.Count == 0) {
			return;
		}

		var firstType = list[0].Key;
		// With only one stored element, both colours are the same.
		var secondType = list.Count > 1 ? list[1].Key : firstType;
		var firstColor = ElementColors.GetColor(firstType);
		var secondColor = ElementColors.GetColor(secondType);

		// Renderer.material gives this renderer its own material instance, so other worlds sharing
		// the asset are not recoloured.
		var material = worldRenderer.material;
		material.color = firstColor;
		material.SetColor("_Color2", secondColor);
	}

	public void ReleaseAllElements() {
		for (int i = 0; i < storedElements.Length; i++) {
			// Half of each stored amount is released, in chunks of about a twentieth. Example: 100
			// stored gives quantity 50 and chunk 3, so 16 releases of 3 and one of 2. With 7
			// stored, 3 releases of 1.
			var quantity = storedElements[i] / 2;
			var amountPerRelease = quantity / 20 + 1;
            
			while (quantity > 0) {
				var amountToGenerate = amountPerRelease <= quantity ? amountPerRelease : quantity;
				gameEngine.GenerateElement(i, transform.position, amountToGenerate);
				quantity -= amountToGenerate;
			}
		}
	}
}
