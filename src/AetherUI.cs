/*
 * Mirrors the GameEngine's state onto UI widgets every frame. The element list is rebuilt only
 * when the engine's elementsChanged flag is set. Spawns, pickups and merges raise that flag, and
 * this component clears it once the list is rebuilt. The timer, message, level, XP bar, play time
 * and discovery count are rewritten on every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AetherUI : MonoBehaviour
{
	public Text[] contentNameText;
	public Text[] contentQuantityText;
	public Image[] contentIcon;
	public Text collectionTimeText;
	public Text messageText;
	public Text levelText;
    public Text levelTimeText;
	public Text discoveredText;
	public Slider xpProgress;

	public GameEngine gameEngine;

	void Start()
	{
        gameEngine = FindObjectOfType<GameEngine>();
	}

	void Update()
	{
		if (gameEngine.elementsChanged)
		{
		    // Holds pairs of element index and total quantity, only for types whose count is above
		    // zero. The list is sorted largest first, so the top rows show the most plentiful
		    // elements.
		    List<KeyValuePair<int, int>> content = new List<KeyValuePair<int, int>>();
            for(int i = 0; i < gameEngine.elementCounts.Length; i++)
            {
                var count = gameEngine.elementCounts[i];
                if(count > 0)
                {
                    content.Add(new KeyValuePair<int, int>(i, count));
                }
            }

            content.Sort((i, j) => j.Value - i.Value);

		    // Rows are driven by contentNameText's length, so the quantity and icon arrays must be
		    // at least as long. Rows past the available elements are blanked and their icons
		    // hidden.
		    for (int i = 0; i < contentNameText.Length; i++)
		    {
		        if (i < content.Count)
		        {
		            contentNameText[i].text = gameEngine.GetElementName(content[i].Key);
		            contentQuantityText[i].text = content[i].Value.ToString("#,##0");
		            contentIcon[i].sprite = gameEngine.elementIcons[content[i].Key];
		            contentIcon[i].enabled = true;
		        }
		        else
		        {
		            contentNameText[i].text = string.Empty;
                    contentQuantityText[i].text = string.Empty;
                    contentIcon[i].enabled = false;
		        }
		    }

            gameEngine.elementsChanged = false;
		}

		// While a collection runs this counts down; otherwise it shows how long the next
		// collection would last.
		var time = gameEngine.isCollecting ? gameEngine.collectionTimer : gameEngine.collectionTime;
		collectionTimeText.text = FormatTime(time);
        messageText.text = gameEngine.message;

	    var thisLevelXp = gameEngine.GetXpForLevel(gameEngine.level);
        var nextLevelXp = gameEngine.GetXpForLevel(gameEngine.level + 1);
        // Gives the fraction of the way through the current level. For example, level 1 with 10 xp
        // gives (10 - 0) / (20 - 0) = 0.5.
        var progress = (gameEngine.xp - thisLevelXp) / (nextLevelXp - thisLevelXp);

	    xpProgress.value = progress;
	    levelText.text = gameEngine.level.ToString("#,##0");

        levelTimeText.text = FormatTime(Time.timeSinceLevelLoad);

        discoveredText.text = string.Format("{0}/{1}", gameEngine.elementsSeenCount, gameEngine.elementPrefabs.Length);
	}

    private string FormatTime(float time)
    {
        var minutes = Mathf.FloorToInt(time / 60);
        var seconds = time % 60;

        // Shows minutes, then zero-padded seconds with hundredths, so 75.5 becomes 1:15.50.
        return string.Format("{0:0}:{1:00.00}", minutes, seconds);
    }
}
