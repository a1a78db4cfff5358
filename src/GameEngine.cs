/*
 * Runs the core loop of gathering floating elements into worlds. At start it builds per-type
 * tracking arrays sized by elementPrefabs, places three daises and spawns the first elements. Each
 * frame it ticks the message and collection timers, starts a collection on key 1 when a dais is
 * free, and rescales collection time and walk speed from the Time and Space counts. When a
 * collection ends, CreateWorld places a world in the first free spiral slot, hands it the
 * collected counts and turns that run's pickups into xp. ElementAvatar and AetherUI read and write
 * its public fields directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class GameEngine : MonoBehaviour
{
    /// <summary>
    /// Recipes are grouped by priority, from 0 to 4. GetFormulaMeetingCosts keeps only the highest
    /// priority among the formulas that are met, so enough compound inputs yield the compound
    /// rather than a lower tier. Priority 0 needs one unit of the element itself, and priority 1
    /// adds one Plus. Several formulas produce the same element from different inputs. The last
    /// group gives element indices past Death as plain numbers.
    /// </summary>
    public static ElementFormula[] formulas = {
            // Primordial elements.
            new ElementFormula(0, Elements.Spirit, 0.01f, new ElementCost(Elements.Spirit, 1)),
            new ElementFormula(0, Elements.Soul, 0.01f, new ElementCost(Elements.Soul, 1)),
            new ElementFormula(0, Elements.Body, 0.01f, new ElementCost(Elements.Body, 1)),
            new ElementFormula(0, Elements.Fire, 0.001f, new ElementCost(Elements.Fire, 1)),
            new ElementFormula(0, Elements.Water, 0.001f, new ElementCost(Elements.Water, 1)),
            new ElementFormula(0, Elements.Earth, 0.001f, new ElementCost(Elements.Earth, 1)),
            new ElementFormula(0, Elements.Air, 0.001f, new ElementCost(Elements.Air, 1)),
            new ElementFormula(0, Elements.Steam, 0.0005f, new ElementCost(Elements.Steam, 1)),
            new ElementFormula(0, Elements.Lava, 0.0005f, new ElementCost(Elements.Lava, 1)),
            new ElementFormula(0, Elements.Smoke, 0.0005f, new ElementCost(Elements.Smoke, 1)),
            new ElementFormula(0, Elements.Mud, 0.0005f, new ElementCost(Elements.Mud, 1)),
            new ElementFormula(0, Elements.Ice, 0.0005f, new ElementCost(Elements.Ice, 1)),
            new ElementFormula(0, Elements.Sand, 0.0005f, new ElementCost(Elements.Sand, 1)),
            new ElementFormula(0, Elements.Action, 0.0007f, new ElementCost(Elements.Action, 1)),
            new ElementFormula(0, Elements.Thought, 0.0007f, new ElementCost(Elements.Thought, 1)),
            new ElementFormula(0, Elements.Space, 0.0007f, new ElementCost(Elements.Space, 1)),
            new ElementFormula(0, Elements.Time, 0.0007f, new ElementCost(Elements.Time, 1)),
            new ElementFormula(0, Elements.Plus, 0.0007f, new ElementCost(Elements.Plus, 1)),
            new ElementFormula(0, Elements.Minus, 0.0007f, new ElementCost(Elements.Minus, 1)),
            new ElementFormula(0, Elements.Life, 0.0007f, new ElementCost(Elements.Life, 1)),
            new ElementFormula(0, Elements.Death, 0.0007f, new ElementCost(Elements.Death, 1)),

            // Substance elements.
            new ElementFormula(1, Elements.Spirit, 0.03f, new ElementCost(Elements.Spirit, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Soul, 0.03f, new ElementCost(Elements.Soul, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Body, 0.03f, new ElementCost(Elements.Body, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Fire, 0.003f, new ElementCost(Elements.Fire, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Water, 0.003f, new ElementCost(Elements.Water, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Earth, 0.003f, new ElementCost(Elements.Earth, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Air, 0.003f, new ElementCost(Elements.Air, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Steam, 0.0015f, new ElementCost(Elements.Steam, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Lava, 0.0015f, new ElementCost(Elements.Lava, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Smoke, 0.0015f, new ElementCost(Elements.Smoke, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Mud, 0.0015f, new ElementCost(Elements.Mud, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Ice, 0.0015f, new ElementCost(Elements.Ice, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Sand, 0.0015f, new ElementCost(Elements.Sand, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Action, 0.0021f, new ElementCost(Elements.Action, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Thought, 0.0021f, new ElementCost(Elements.Thought, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Space, 0.0021f, new ElementCost(Elements.Space, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Time, 0.0021f, new ElementCost(Elements.Time, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Minus, 0.0021f, new ElementCost(Elements.Minus, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Life, 0.0021f, new ElementCost(Elements.Life, 1), new ElementCost(Elements.Plus, 1)),
            new ElementFormula(1, Elements.Death, 0.0021f, new ElementCost(Elements.Death, 1), new ElementCost(Elements.Plus, 1)),

            // Compound elements.
            new ElementFormula(2, Elements.Fire, 0.02f, new ElementCost(Elements.Spirit, 3), new ElementCost(Elements.Soul, 2)),
            new ElementFormula(2, Elements.Water, 0.02f, new ElementCost(Elements.Soul, 3), new ElementCost(Elements.Body, 2)),
            new ElementFormula(2, Elements.Earth, 0.02f, new ElementCost(Elements.Body, 3), new ElementCost(Elements.Soul, 2)),
            new ElementFormula(2, Elements.Air, 0.02f, new ElementCost(Elements.Soul, 3), new ElementCost(Elements.Spirit, 2)),
            new ElementFormula(3, Elements.Steam, 0.01f, new ElementCost(Elements.Fire, 3), new ElementCost(Elements.Water, 3)),
            new ElementFormula(3, Elements.Lava, 0.01f, new ElementCost(Elements.Fire, 3), new ElementCost(Elements.Earth, 3)),
            new ElementFormula(3, Elements.Smoke, 0.01f, new ElementCost(Elements.Fire, 3), new ElementCost(Elements.Air, 3)),
            new ElementFormula(3, Elements.Mud, 0.01f, new ElementCost(Elements.Water, 3), new ElementCost(Elements.Earth, 3)),
            new ElementFormula(3, Elements.Ice, 0.01f, new ElementCost(Elements.Water, 3), new ElementCost(Elements.Air, 3)),
            new ElementFormula(3, Elements.Sand, 0.01f, new ElementCost(Elements.Earth, 3), new ElementCost(Elements.Air, 3)),
            new ElementFormula(2, Elements.Action, 0.015f, new ElementCost(Elements.Spirit, 5), new ElementCost(Elements.Fire, 3)),
            new ElementFormula(2, Elements.Thought, 0.015f, new ElementCost(Elements.Spirit, 5), new ElementCost(Elements.Water, 3)),
            new ElementFormula(2, Elements.Space, 0.015f, new ElementCost(Elements.Spirit, 5), new ElementCost(Elements.Earth, 3)),
            new ElementFormula(2, Elements.Time, 0.015f, new ElementCost(Elements.Spirit, 5), new ElementCost(Elements.Air, 3)),
            new ElementFormula(2, Elements.Plus, 0.015f, new ElementCost(Elements.Soul, 5), new ElementCost(Elements.Fire, 3)),
            new ElementFormula(2, Elements.Minus, 0.015f, new ElementCost(Elements.Soul, 5), new ElementCost(Elements.Water, 3)),
            new ElementFormula(2, Elements.Plus, 0.015f, new ElementCost(Elements.Soul, 5), new ElementCost(Elements.Air, 3)),
            new ElementFormula(2, Elements.Minus, 0.015f, new ElementCost(Elements.Soul, 5), new ElementCost(Elements.Earth, 3)),
            new ElementFormula(2, Elements.Life, 0.015f, new ElementCost(Elements.Body, 5), new ElementCost(Elements.Fire, 3)),
            new ElementFormula(2, Elements.Death, 0.015f, new ElementCost(Elements.Body, 5), new ElementCost(Elements.Water, 3)),
            new ElementFormula(2, Elements.Life, 0.015f, new ElementCost(Elements.Body, 5), new ElementCost(Elements.Air, 3)),
            new ElementFormula(2, Elements.Death, 0.015f, new ElementCost(Elements.Body, 5), new ElementCost(Elements.Earth, 3)),

            new ElementFormula(4, 21, 0.015f, new ElementCost(Elements.Mud, 10), new ElementCost(Elements.Life, 5)),
            new ElementFormula(4, 22, 0.015f, new ElementCost(Elements.Spirit, 20), new ElementCost(Elements.Smoke, 10)),
            new ElementFormula(4, 22, 0.015f, new ElementCost(Elements.Life, 5), new ElementCost(Elements.Death, 5)),
            new ElementFormula(4, 23, 0.015f, new ElementCost(Elements.Fire, 10), new ElementCost(Elements.Sand, 5)),
            new ElementFormula(4, 24, 0.015f, new ElementCost(Elements.Fire, 10), new ElementCost(Elements.Space, 5)),
            new ElementFormula(4, 25, 0.015f, new ElementCost(Elements.Water, 10), new ElementCost(Elements.Space, 5)),
            new ElementFormula(4, 26, 0.015f, new ElementCost(Elements.Water, 10), new ElementCost(Elements.Life, 5)),
            new ElementFormula(4, 27, 0.015f, new ElementCost(Elements.Earth, 10), new ElementCost(Elements.Life, 5))
        };

    /// <summary>
    /// Collection state shared with ElementAvatar, which lets the player pick elements up only
    /// while isCollecting is true and bumps countThisCollection on each pickup.
    /// </summary>
    public bool isCollecting = false;
    public int countThisCollection = 0;
    public float collectionTimer = 0;
    public int nextWorldSlot = 0;

    /// <summary>
    /// Accumulates pickups across all collections; GetLevel turns it into a level.
    /// </summary>
    public float xp;
    public int worldCount = 0;

    public int initialElements = 50;
    public bool elementsChanged;

    public string message;
    public float messageTimer;
    public GameObject winUI;

    /// <summary>
    /// Recomputed every frame in Update from the Time count, so any inspector value is overwritten.
    /// </summary>
    public float collectionTime = 15;
    public int level = 1;

    public GameObject explosionPrefab;
    public GameObject createEffect;

	public Sprite[] elementIcons;
    public GameObject[] elementPrefabs;
    public GameObject worldPrefab;
    public GameObject worldDaisPrefab;

    /// <summary>
    /// Live element root objects for each type, in creation order; ConsumeElement takes from the
    /// front.
    /// </summary>
    public List<GameObject>[] elementInstances;
    /// <summary>
    /// May hold null entries where a world was destroyed, and CreateWorld reuses those slots.
    /// </summary>
    public List<GameObject> worldInstances;
    public List<GameObject> worldDaisInstances;
    /// <summary>
    /// Total quantity of each type still in the field, with merged stacks counted by their full
    /// quantity.
    /// </summary>
    public int[] elementCounts;

    public FirstPersonController playerController;
    /// <summary>
    /// Quantity of each type the player has picked up, passed to each new world through Imbue.
    /// </summary>
    public int[] collectedElements;

    public GameObject[] chapters;
    private bool[] chapterShown;
    /// <summary>
    /// Records which types have ever been spawned. elementsSeenCount counts the true entries, and
    /// reaching the total shows winUI.
    /// </summary>
    private bool[] elementsSeen;
    public int elementsSeenCount;

    void Start()
    {
        // Every per-type array is sized by elementPrefabs, so element indices must stay below its
        // length.
        collectedElements = new int[elementPrefabs.Length];
        elementInstances = new List<GameObject>[elementPrefabs.Length];
        worldInstances = new List<GameObject>();
        worldDaisInstances = new List<GameObject>();
        elementCounts = new int[elementPrefabs.Length];
        chapterShown = new bool[chapters.Length];
        elementsSeen = new bool[elementPrefabs.Length];

        // Three daises match the starting limit of level + 2 = 3 worlds at level 1.
        CreateWorldDais(0);
        CreateWorldDais(1);
        CreateWorldDais(2);

        // The lists must exist before GenerateElement adds to them below.
        for(int i = 0; i < elementPrefabs.Length; i++)
        {
            elementInstances[i] = new List<GameObject>();
        }

        // Seeds initialElements single units each of types 0 to 2 (Spirit, Soul and Body) across a
        // 200 by 200 area at height 1.
        for(int j = 0; j < 3; j ++)
        {
            for (int i = 0; i < initialElements; i++ )
            {
                var x = UnityEngine.Random.Range(-100f, 100f);
                var z = UnityEngine.Random.Range(-100f, 100f);
                GenerateElement(j, new Vector3(x, 1, z), 1);
            }
        }
    }

    void Update()
    {
	    messageTimer -= Time.deltaTime;
	    if (messageTimer < 0)
	    {
	        message = string.Empty;
	    }

        if(isCollecting)
        {
            collectionTimer -= Time.deltaTime;
            // When the countdown expires, the run ends and its pickups become a new world.
            if(collectionTimer <= 0)
            {
                isCollecting = false;
                CreateWorld();
            }
        }

        if(Input.GetKeyDown(KeyCode.Alpha1) && !isCollecting)
        {
            // The number of worlds allowed is level + 2, which matches the daises created so far;
            // at level 1 that is 3.
            if (worldCount < level + 2)
            {
                isCollecting = true;
                countThisCollection = 0;
                // The timer copies collectionTime at the start, so later changes to collectionTime
                // only affect the next run.
                collectionTimer = collectionTime;
            }
            else
            {
				message = "Need an open dais to create a new world.";
				messageTimer = 5f;
            }
        }

        // Each Time unit adds 0.15 s, so 100 Time gives 30 s. Each Space unit adds 0.05 to walk
        // and run speed, so 100 Space gives 10.
        collectionTime = 15 + elementCounts[Elements.Time] * 0.15f;
        playerController.m_WalkSpeed = playerController.m_RunSpeed = 5 + elementCounts[Elements.Space] * 0.05f;
    }

    public int ElementCount
    {
        get
        {
            return elementPrefabs.Length;
        }
    }

    public void CreateWorldDais(int slot)
    {
        var position = GetWorldDaisPosition(slot);
        var dais = Instantiate(worldDaisPrefab, position, Quaternion.identity) as GameObject;
        // Callers pass slots in order, so a slot at or past the end is appended as the next entry;
        // an existing slot is replaced.
        if(worldDaisInstances.Count <= slot)
            worldDaisInstances.Add(dais);
        else
            worldDaisInstances[slot] = dais;
    }

    public void CreateWorld()
    {
        //Find an empty slot in the world slots array
        int slot = worldInstances.Count;
        // Reuses the first slot emptied by DestroyWorld; if none is empty, the world goes at the
        // end.
        for(int i = 0; i < worldInstances.Count; i ++)
        {
            if(worldInstances[i] == null)
            {
                slot = i;
                break;
            }
        }

        var position = GetWorldPosition(slot);
        var createEffectInstance = Instantiate(createEffect, position, Quaternion.identity) as GameObject;
        Destroy(createEffectInstance, 3);

        var worldInstance = Instantiate(worldPrefab, position, Quaternion.identity) as GameObject;
        var avatar = worldInstance.GetComponentInChildren<WorldAvatar>();
        // The new world receives the per-type counts collected so far.
        avatar.Imbue(collectedElements);

        if(slot < worldInstances.Count)
            worldInstances[slot] = worldInstance;
        else
            worldInstances.Add(worldInstance);

        worldCount ++;

        // Xp grows by the number of pickups, not their quantity. From 0 xp, 25 pickups give 25 xp,
        // which is level 2 because ln(25/20) floors to 0, and one new dais goes in slot 3.
        xp += countThisCollection;
        var newLevel = GetLevel(xp);
        if(newLevel > level)
        {
            level = newLevel;
            // A dais for each level gained, up to slot level + 1, matching the raised limit of
            // level + 2 worlds.
            for (int daisSlot = worldDaisInstances.Count; daisSlot <= level + 1; daisSlot++)
                CreateWorldDais(daisSlot);
            message = "You have reached level " + level + " and can create an additional world.";
            messageTimer = 10f;
        }
        countThisCollection = 0;

        // Chapters follow the length of the world list: the first time the list reaches n entries,
        // chapter n - 1 is shown once. Refilling a reused slot does not grow the list, so it shows
        // nothing new. The length check keeps the index in range.
        if (chapters.Length >= worldInstances.Count && chapterShown[worldInstances.Count - 1] == false)
        {
            var chapter = chapters[worldInstances.Count - 1];
            chapter.SetActive(true);
            chapterShown[worldInstances.Count - 1] = true;
        }

        FocusWorld(avatar);
    }

    public void FocusWorld(WorldAvatar instance)
    {
        // Does nothing when there is no WorldUI in the scene.
        var worldUI = FindObjectOfType<WorldUI>();
        if(worldUI != null)
        {
            worldUI.currentWorld = instance;
            worldUI.root.SetActive(true);
        }
    }

    public void DestroyWorld(WorldAvatar instance)
    {
        // Worlds are tracked by the avatar's parent object, and an avatar whose parent is not in
        // the list is ignored.
        int i = worldInstances.IndexOf(instance.gameObject.transform.parent.gameObject);
        if(i >= 0)
        {
            var explosionInstance = Instantiate(explosionPrefab, instance.gameObject.transform.position, Quaternion.identity) as GameObject;
            Destroy(explosionInstance, 5);

            instance.ReleaseAllElements();

            Destroy(instance.gameObject.transform.parent.gameObject);
            // The slot is set to null rather than removed, so the other worlds keep their indices
            // and spiral positions and CreateWorld can refill it.
            worldInstances[i] = null;
            worldCount --;
        }
    }

    public void GenerateElement(int elementType, Vector3 sourcePosition, int quantity)
    {
        var instance = Instantiate(elementPrefabs[elementType], sourcePosition, Quaternion.identity) as GameObject;
        var avatar = instance.GetComponentInChildren<ElementAvatar>();
        avatar.quantity = quantity;
        // The first spawn of each type counts toward discovery, and once every prefab type has
        // appeared, winUI is activated.
        if (!elementsSeen[elementType])
        {
            elementsSeen[elementType] = true;
            elementsSeenCount ++;

            if (elementsSeenCount >= elementsSeen.Length)
            {
                winUI.SetActive(true);
            }
        }
        
        elementInstances[elementType].Add(instance);
        // The count tracks quantity, so a stack of 3 adds 3.
        elementCounts[elementType] += quantity;
        elementsChanged = true;
    }

    public bool ConsumeElement(int elementType, Vector3 destinationPosition)
    {
        // Returns false and changes nothing when no element of the type exists. Otherwise it takes
        // the oldest instance, and the count drops by that avatar's whole quantity, which can be
        // more than one unit after merges.
        var instances = elementInstances[elementType];

        if(instances.Count == 0)
        {
            return false;
        }

        var instance = instances[0];
        instances.RemoveAt(0);

        var avatar = instance.GetComponentInChildren<ElementAvatar>();
        avatar.Consume(destinationPosition);

        elementCounts[elementType] -= avatar.quantity;
        elementsChanged = true;

        return true;
    }

    public Vector3 GetWorldPosition(int worldSlot)
    {
        //These formulas distribute the worlds in a spiral out from the center.
        float angle = 2.0f / (Mathf.PI / 2.0f);
        var radius = 0f;
        // Traces a spiral in which the radius is 2.5π times the angle and each step advances the
        // angle by 10 / radius, keeping neighbouring slots about 10 units apart along the curve.
        // The angle starts at 4/π, so slot 0 sits at the origin, slot 1 at radius 10 and angle 4/π
        // + 1, and slot 2 at radius about 17.9.
        for(int i = 0; i < worldSlot; i ++)
        {
            radius = Mathf.PI * 2.5f * angle;
            angle += (10f / radius);
        }

        // A world floats 3.55 above its dais, which lies on the same spiral at height 0.
        return new Vector3(Mathf.Cos(angle) * radius, 3.55f, Mathf.Sin(angle) * radius);
    }

    public Vector3 GetWorldDaisPosition(int worldSlot)
    {
        //These formulas distribute the worlds in a spiral out from the center.
        float angle = 2.0f / (Mathf.PI / 2.0f);
        var radius = 0f;
        // Uses the same spiral as GetWorldPosition, so each dais lies under the world in the same
        // slot.
        for (int i = 0; i < worldSlot; i++)
        {
            radius = Mathf.PI * 2.5f * angle;
            angle += (10f / radius);
        }

        return new Vector3(Mathf.Cos(angle) * radius, 0, Mathf.Sin(angle) * radius);
    }

    public ElementFormula GetFormulaMeetingCosts(int[] elements)
    {
        // For example, with 5 Spirit, 2 Soul and 3 Fire, the met formulas are the priority 0 ones
        // for Spirit, Soul and Fire plus the priority 2 ones for Fire and Action. Only the
        // priority 2 pair survives, and one of them is picked at random. The elements array must
        // cover every cost index up to Death.
        var metCosts = formulas.Where(i => i.MeetsCost(elements)).ToArray();
        
        // Because this starts at 0, an input that meets no formula leaves the filtered list empty
        // and the method returns null.
        int maxPriority = 0;
        for (int i = 0; i < metCosts.Length; i++)
        {
            int priority = metCosts[i].priority;
            if (priority > maxPriority)
            {
                maxPriority = priority;
            }
        }

        var highestPriorityMetCosts = metCosts.Where(i => i.priority == maxPriority).ToArray();

        if (highestPriorityMetCosts.Length > 0)
        {
            // The int Range excludes its upper bound, so the index stays within the array.
            return highestPriorityMetCosts[UnityEngine.Random.Range(0, highestPriorityMetCosts.Length)];
        }

        return null;
    }

    /// <summary>
    /// Gets the level.
    /// </summary>
    /// <returns>The level.</returns>
    /// <param name="xp">Xp.</param>
    public int GetLevel(float xp)
    {
        // The log is undefined at 0 and below, so no xp means level 1. A small xp such as 1 gives
        // -1 before the Max raises it to 1.
        if (xp <= 0)
        {
            return 1;
        }

        // Inverse of GetXpForLevel: 20 xp gives level 2, 54 xp still level 2 and 55 xp level 3.
        return Mathf.Max(Mathf.FloorToInt(Mathf.Log(xp / 20)) + 2, 1);
    }

    /// <summary>
    /// Gives the xp needed to reach a level: 0 for level 1, then 20, about 54.4 and about 147.8 for
    /// levels 2, 3 and 4. Each level needs e times the xp of the one before.
    /// </summary>
    public float GetXpForLevel(int level)
    {
        if (level <= 1)
        {
            return 0;
        }

        return Mathf.Exp(level - 2) * 20;
    }

    /// <summary>
    /// Gets the name of the element.
    /// </summary>
    /// <returns>The element name.</returns>
    /// <param name="elementType">Element type.</param>
	public string GetElementName(int elementType)
	{
		// Names come from the prefab assets, so renaming a prefab changes the UI text.
		return elementPrefabs [elementType].name;
	}
}
