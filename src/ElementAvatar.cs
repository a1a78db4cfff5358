/*
 * Drives one floating element pickup. It wanders over a noise field, merges into touching elements
 * of the same type, and is picked up by the player during a collection run. The GameEngine's
 * per-type counts, instance lists and elementsChanged flag are updated here on each pickup or
 * merge. The isConsumed flag stops an avatar being counted twice before its deferred Destroy takes
 * effect. Once Consume sets a destination, Update steers there instead of wandering.
 */
using UnityEngine;

public class ElementAvatar : MonoBehaviour
{
    public GameEngine gameEngine;

    public int elementType;
    public int quantity;
    public GameObject root;
	public Vector3 desiredPosition;
	public Vector3? destination;
    public bool isConsumed;

    public int seed;

    public AudioClip collectSound;

    void OnTriggerEnter(Collider other)
    {
        if (isConsumed || gameEngine == null)
        {
            return;
        }

        if (gameEngine.isCollecting)
        {
            if (other.gameObject.layer == Layers.Player)
            {
                // The avatar's quantity moves from the field count to the collected count, so the
                // type's total across both stays the same.
                gameEngine.collectedElements[elementType] += quantity;
                gameEngine.elementCounts[elementType] -= quantity;
	            gameEngine.elementInstances[elementType].Remove(root);
	            gameEngine.elementsChanged = true;
	            gameEngine.countThisCollection ++;
                // Pitch rises by 1% per pickup in the current run, so the 10th pickup plays at
                // 1.10.
                PlayClipAtPoint(collectSound, root.transform.position, 1.0f + gameEngine.countThisCollection * 0.01f);

	            isConsumed = true;

	            Destroy(root);
            }
        }
        else
        {
            if (other.gameObject.layer == Layers.Element)
            {
                    var otherAvatar = other.gameObject.GetComponentInChildren<ElementAvatar>();

                // The other avatar absorbs this one's quantity, so the engine's count for the type
                // is unchanged. Skipping consumed avatars stops the two triggers of one contact
                // from each merging into the other.
                if (otherAvatar != null && otherAvatar.elementType == elementType && !otherAvatar.isConsumed)
                {
                    otherAvatar.quantity += quantity;
                    gameEngine.elementInstances[elementType].Remove(root);
                    gameEngine.elementsChanged = true;
                    isConsumed = true;
                    Destroy(root);
                }
            }
        }
    }

    void Start()
    {
		gameEngine = FindObjectOfType<GameEngine>();
        // A fixed seed per avatar lets GetDesiredPosition regenerate the same noise offsets every
        // frame, so only the time term moves the target.
        seed = Random.Range(int.MinValue, int.MaxValue);
    }

    void Update()
    {
        if (isConsumed)
        {
            return;
        }

        desiredPosition = destination ?? GetDesiredPosition();

        var delta = desiredPosition - root.transform.position;
        var scaledDistance = delta.magnitude * 0.2f;

        // The target is lifted by a fifth of the remaining distance, so long moves arc upward; a
        // target 50 units away is raised by 10.
        desiredPosition.y += scaledDistance;
        
        // Soften the lerp.
        root.transform.position = Vector3.Lerp(root.transform.position, desiredPosition, Time.deltaTime * 3f);

        // The cube root keeps the volume proportional to quantity, so 8 units give a scale of 2.
        var scale = Mathf.Pow(quantity, 1.0f / 3.0f);
        root.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void Consume(Vector3 destinationPosition)
    {
        destination = destinationPosition;

        // Root is destroyed 3 seconds later; Update keeps easing it towards the destination until
        // then.
        Destroy(root, 3.0f);
    }

    public Vector3 GetDesiredPosition()
    {
        // Exploratory trajectory-seeking position along a perlin noise vector field. The shared
        // generator is seeded for this element and then given back its own state.
        var state = Random.state;
        Random.InitState(seed);
        var seedOffset = Random.Range(-500f, 500f);

        var timeOffset = Time.timeSinceLevelLoad * 0.005f;

        // Perlin values near 0..1 are centred and scaled, keeping targets within about 100 units
        // of the origin on x and z. The height y stays roughly between 1 and 2.
        var x = (Mathf.PerlinNoise(seedOffset, timeOffset) - 0.5f) * 200;
        var z = (Mathf.PerlinNoise(timeOffset, seedOffset) - 0.5f) * 200;

        var heightOffset = Random.value;
        var y = 1f + Mathf.PerlinNoise(heightOffset, timeOffset);
        Random.state = state;

        return new Vector3(x, y, z);
    }

    private void PlayClipAtPoint(AudioClip clip, Vector3 position, float pitch)
    {
        var gameObject = new GameObject("One Shot Audio - " + clip.name);
        gameObject.transform.position = position;
        var audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.name = "One Shot Audio - " + clip.name;
        audioSource.clip = clip;
        audioSource.volume = 1.0f;
        audioSource.loop = false;
        audioSource.pitch = pitch;
        audioSource.spatialBlend = 1.0f; // Turns off 2D sound
        audioSource.Play();
        // The temporary object is removed after the clip's length, which covers the whole playback
        // at the pitches above 1 used here.
        Destroy(audioSource.gameObject, audioSource.clip.length);
    }
}
