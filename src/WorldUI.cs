/*
 * Shows the panel for the focused world. When currentWorld changes, it fills the name field, a
 * product list of non-zero rates and a contents list of stored elements. Every frame it updates
 * per-product progress bars from the world's partialElements. Holding 0 fills destroySlider over
 * about three seconds, then destroys the world through GameEngine. Pressing 3 focuses the name
 * field, and RenameWorld copies the field back to the world's name. lastWorld records which world
 * the lists were built for, so they are rebuilt only on change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class WorldUI : MonoBehaviour {
	public WorldAvatar currentWorld;
	public WorldAvatar lastWorld;

	public InputField nameInput;

	public Text[] productNameText;
	public Text[] productQuantityText;
	public Image[] productIcon;
	public Slider[] productProgress;

	public Slider destroySlider;
	public float destroyPercent;

	public Text[] contentNameText;
	public Text[] contentQuantityText;
	public Image[] contentIcon;

	public int[] elementTypes;

	public GameObject root;

	public GameEngine gameEngine;

	void Start () {
		gameEngine = FindObjectOfType<GameEngine>();
		// The product arrays are used in parallel by index, so productQuantityText, productIcon
		// and productProgress must be at least as long as productNameText.
		elementTypes = new int[productProgress.Length];
	}

	void Update () {
		if (currentWorld == null) {
			// With no focused world, the panel is hidden and nothing else runs this frame.
			root.SetActive(false);
			return;
		}

		if (currentWorld != lastWorld) {
			nameInput.text = currentWorld.name;

			//Setup numbers.
			var products = new List<KeyValuePair<int, float>>();
			// Products are then ordered by absolute rate, largest first, so a consumed element at
			// -3 ranks above a produced one at 2.
			for (int i = 0; i < currentWorld.elementRates.Length; i++) {
				var rate = currentWorld.elementRates[i];
                // The epsilon test drops zero rates but keeps negative ones, which are consumed
                // elements.
                if (rate > Mathf.Epsilon || rate < -Mathf.Epsilon)
                    products.Add(new KeyValuePair<int, float>(i, rate));
			}

            //Super lazy way to cut this list.
            products.Sort((i, j) => Mathf.Abs(j.Value) - Mathf.Abs(i.Value) > 0 ? 1 : -1);

            var contents = new List<KeyValuePair<int, int>>();
            for (int i = 0; i < currentWorld.storedElements.Length; i++)
            {
                var quantity = currentWorld.storedElements[i];

                if (quantity > 0)
                    contents.Add(new KeyValuePair<int, int>(i, quantity));
            }
            // Sorts descending by stored amount.
            contents.Sort((i, j) => j.Value - i.Value);

			// Rows past the end of the list are blanked. elementTypes is set to -1 to mark them as
			// empty for the progress loop.
			for (int i = 0; i < productNameText.Length; i++) {
				if (i < products.Count) {
                    elementTypes[i] = products[i].Key;
					productNameText[i].text = gameEngine.GetElementName(products[i].Key);
					// Shows three decimals with group separators, e.g. 1234.5 becomes 1,234.500 in
					// a culture that uses commas for grouping.
					productQuantityText[i].text = products[i].Value.ToString("#,##0.000");
                    productIcon[i].sprite = gameEngine.elementIcons[products[i].Key];
                    productIcon[i].enabled = true;
				}
				else {
					productNameText[i].text = string.Empty;
					productQuantityText[i].text = string.Empty;
                    elementTypes[i] = -1;
                    productIcon[i].enabled = false;
				}
			}

            for (int i = 0; i < contentNameText.Length; i++)
            {
                if (i < contents.Count)
                {
                    contentNameText[i].text = gameEngine.GetElementName(contents[i].Key);
                    // Example: 12000 becomes 12,000 in a culture that uses commas for grouping.
                    contentQuantityText[i].text = contents[i].Value.ToString("#,##0");
                    contentIcon[i].sprite = gameEngine.elementIcons[contents[i].Key];
                    contentIcon[i].enabled = true;
                }
                else
                {
                    contentNameText[i].text = string.Empty;
                    contentQuantityText[i].text = string.Empty;
                    contentIcon[i].enabled = false;
                }
            }

			// The lists are not rebuilt again until a different world is focused, so rate changes
			// on the same world do not show until then.
			lastWorld = currentWorld;
		}

        //For convenience, number setup happens when properties change, but the progress is setup until the target is locked.
        if (currentWorld != null)
        {
            for (int i = 0; i < productProgress.Length; i++)
            {
                if (elementTypes[i] >= 0)
                {
                    // Producing bars fill toward 1 as a unit nears completion. Consuming bars
                    // drain from 1 toward 0.
                    productProgress[i].value = currentWorld.partialElements[elementTypes[i]];
                    productProgress[i].gameObject.SetActive(true);
                }
                else
                {
                    productProgress[i].gameObject.SetActive(false);
                }
            }
        }

		if (currentWorld != null && Input.GetKeyDown(KeyCode.Alpha3)) {
			// Gives the name field keyboard focus.
			nameInput.Select();
		}

		if (currentWorld != null && Input.GetKey(KeyCode.Alpha0)) {
			// At 0.3333 per second, holding the key passes 1 after about three seconds. Releasing
			// it resets the value to 0 through the else branch.
			destroyPercent += Time.deltaTime * 0.3333f;
			if (destroyPercent > 1) {
				gameEngine.DestroyWorld(currentWorld);
				// Clearing currentWorld makes the next Update hide the panel and return early.
				currentWorld = null;
				root.SetActive(false);
			}
		}
		else {
			destroyPercent = 0;
		}

		destroySlider.value = destroyPercent;
	}

	public void RenameWorld(string newName) {
		if (currentWorld != null) {
			// The world's name is taken from the input field's current text.
			currentWorld.name = nameInput.text;
		}
	}
}
