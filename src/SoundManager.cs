using UnityEngine;
using System;

/// <summary>
/// Each call creates its own GameObject, so overlapping sounds don't cut each other off.
/// </summary>
public class SoundManager {
	const float lengthBufferBeforeDestroy = 0.05f; //This will delay the destruction of the sound object on finish by x seconds.

	public static void PlaySound (AudioClip sound, Vector3 location, float volume, float spatialBlend) {
		CreateAudioSourceAndPlay("one shot sound", sound, location, volume, spatialBlend);
	}

	private static void CreateAudioSourceAndPlay(string name, AudioClip sound, Vector3 location, float volume, float spatialBlend) {
		GameObject obj = new GameObject(name);
		obj.transform.position = location;
		AudioSource audioSource = obj.AddComponent<AudioSource>();

		audioSource.playOnAwake = true;
		audioSource.volume = volume;
		audioSource.spatialBlend = spatialBlend; //1 is full 3D, 0 is full 2D
		audioSource.clip = sound;
		audioSource.Play();

		// The clip's length is read here. A 2 s clip's object lives 2.05 s.
		UnityEngine.Object.Destroy(obj, sound.length + lengthBufferBeforeDestroy);
	}
}
