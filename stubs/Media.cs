// A plain stand-in for the Unity engine and its standard assets, not the engine itself: sound,
// art and UI that only hold their values, with only what the scripts in src/ call. It holds
// nothing of the game.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public float spatialBlend;
		public bool loop;
		public bool playOnAwake;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}
	}

	public class MeshRenderer : Component
	{
		Material instance;

		/// <summary>
		/// This renderer's own material.
		/// </summary>
		public Material material { get { return instance ?? (instance = new Material()); } }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = new Color(1, 1, 1);
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1);
	}

	/// <summary>
	/// The value is not clamped.
	/// </summary>
	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
		public bool isFocused;

		public void Select()
		{
			isFocused = true;
		}
	}
}

namespace UnityStandardAssets.Characters.FirstPerson
{
	/// <summary>
	/// Only holds the player's speeds; the host moves the player.
	/// </summary>
	public class FirstPersonController : UnityEngine.MonoBehaviour
	{
		public float m_WalkSpeed = 5;
		public float m_RunSpeed = 10;
	}
}
