// Stands in for the Unity engine: audio. Nothing is heard: clips are silent placeholders with a length,
// and an AudioSource only keeps its play position, advanced by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

	public sealed class AudioClip : Object
	{
		const int Frequency = 44100;
		/// <summary>
		/// Every clip lasts two seconds here, whatever was asked for, unlike a Unity clip, whose
		/// length comes from its audio.
		/// </summary>
		float seconds = 2f;
		AudioDataLoadState state = AudioDataLoadState.Unloaded;

		/// <summary>A silent clip named after what was asked for (audio is missing).</summary>
		internal static AudioClip Silent(string name) { return new AudioClip { name = name }; }

		public float length { get { return seconds; } }

		public int samples { get { return (int)(seconds * Frequency); } }

		public int channels { get { return 1; } }

		public AudioDataLoadState loadState { get { return state; } }

		public bool LoadAudioData() { state = AudioDataLoadState.Loaded; return true; }

		public bool UnloadAudioData() { state = AudioDataLoadState.Unloaded; return true; }

		/// <summary>
		/// Fills the buffer with zeros and ignores offsetSamples, where Unity copies the clip's
		/// samples from that offset.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			if (data == null) return false;
			Array.Clear(data, 0, data.Length);
			return true;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		float position, delay, oneShotLeft;
		bool playing, paused, delayed;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public float panStereo { get; set; }

		public int priority { get; set; } = 128;

		public bool bypassEffects { get; set; }

		public bool bypassReverbZones { get; set; }

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>True while the clip (or a one-shot) has not played to its end.</summary>
		public bool isPlaying { get { return playing || delayed || oneShotLeft > 0f; } }

		public float time
		{
			get { return position; }
			set { position = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
		}

		public void Play()
		{
			if (clip == null) return;
			Track();
			playing = true;
			paused = delayed = false;
		}

		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			Track();
			this.delay = delay;
			delayed = true;
			playing = paused = false;
			position = 0f;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			Track();
			oneShotLeft = Math.Max(oneShotLeft, clip.length);
		}

		public void Stop()
		{
			playing = paused = delayed = false;
			oneShotLeft = 0f;
			position = 0f;
		}

		public void Pause()
		{
			if (!playing) return;
			playing = false;
			paused = true;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			playing = true;
		}

		void Track() { if (!Host.audioSources.Contains(this)) Host.audioSources.Add(this); }

		internal void Advance(float dt)
		{
			if (destroyed || go == null || go.destroyed) { Host.audioSources.Remove(this); return; }
			if (oneShotLeft > 0f) oneShotLeft = Math.Max(0f, oneShotLeft - dt);
			if (delayed)
			{
				delay -= dt;
				if (delay <= 0f) { delayed = false; playing = true; }
				return;
			}
			if (!playing || clip == null) return;
			position += dt * Math.Abs(pitch);
			if (position >= clip.length)
			{
				if (loop && clip.length > 0f) position %= clip.length;
				else { playing = false; position = 0f; }
			}
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }

	/// <summary>Keeps its groups and exposed parameters; mixes nothing.</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			if (!groups.TryGetValue(subPath, out AudioMixerGroup g))
				groups[subPath] = g = new AudioMixerGroup { name = subPath };
			return new[] { g };
		}

		/// <summary>
		/// Accepts any name and returns true, where Unity returns false for a parameter the mixer
		/// does not expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}
	}
}
