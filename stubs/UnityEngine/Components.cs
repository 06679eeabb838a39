// Stand-in for the Unity engine's assets and built-in components (UnityEngine, UnityEngine.UI):
// Sprite, AudioClip, AudioSource, Animator, Camera, Canvas, CanvasGroup, Text, Image, Button,
// InputField. Plain: nothing is drawn and no sound is heard; their state is what the scripts set,
// and an AudioSource's play position runs on the engine clock.
using System.Collections.Generic;

namespace UnityEngine
{
	/// An image; the art is missing, so a sprite is only its name.
	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		public float time;
		public bool loop;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = clip != null; }

		public void Pause() { playing = false; }

		internal void Tick(float delta)
		{
			if (!playing || !enabled) return;
			time += delta * System.Math.Abs(pitch);
			if (time < clip.length) return;
			time = loop ? time - clip.length : 0f;
			playing = loop;
		}
	}

	public class Animator : Behaviour
	{
		/// The triggers set, in order: what the animation would have played.
		public List<string> triggers = new List<string>();

		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class Camera : Behaviour
	{
		public int pixelWidth = 720;
		public int pixelHeight = 1280;

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour { }

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}
}
