// Stand-in for the engine's other components and assets (see README.md): sound, animation,
// renderers, lights, cameras, GUI textures, text meshes and particles, as plain state.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float minDistance = 1;
		public float maxDistance = 500;
		bool playing;
		double playingUntil;

		public bool isPlaying => playing && (loop || Time.exactTime < playingUntil);

		public void Play()
		{
			playing = clip != null;
			playingUntil = Time.exactTime + (clip == null ? 0 : clip.length);
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot == null) return;
			if (!isPlaying) playingUntil = Time.exactTime;
			playing = true;
			playingUntil = Math.Max(playingUntil, Time.exactTime + oneShot.length);
		}

		public void Stop() => playing = false;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum AnimationBlendMode { Blend, Additive }

	[Serializable]
	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float speed = 1;
		public float weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public Transform[] mixingTransforms = new Transform[0];
		public float length => clip.length;

		public void AddMixingTransform(Transform mix) => mixingTransforms = mixingTransforms.Append(mix).ToArray();
	}

	// Keeps which clip plays in each layer and at what weight; clip times are not advanced.
	public class Animation : Behaviour, IEnumerable
	{
		AnimationState[] states = new AnimationState[0];

		public void AddClip(AnimationClip clip, string newName) =>
			states = states.Append(new AnimationState { clip = clip, name = newName }).ToArray();

		public AnimationClip GetClip(string name) => this[name]?.clip;
		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() => states.GetEnumerator();

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (var other in states.Where(s => s.layer == state.layer))
			{
				other.enabled = false;
				other.weight = 0;
			}
			state.enabled = true;
			state.weight = 1;
			return true;
		}

		/// <summary>
		/// The stub switches instantly and ignores fadeLength, unlike Unity, which fades the other
		/// clips of the layer out over that time.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);

		/// <summary>
		/// The weight is set at once and fadeLength is ignored, unlike Unity, which moves the
		/// weight toward targetWeight over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) return;
			state.enabled = true;
			state.weight = targetWeight;
		}

		// Clip times stand still here, so the states of a layer are always in step.
		public void SyncLayer(int layer) { }
	}

	[Serializable]
	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		bool isOn = true;
		public Material material = new Material();
		public bool enabled { get => isOn; set => isOn = value; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
			.Select(o => o.camera).FirstOrDefault(c => c != null && c.enabled);
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public Vector3 worldVelocity;
	}
}
