// Stands in for the game engine's audio API (AudioSource, AudioClip, AudioListener): bookkeeping only, no
// sound is output; a source counts as playing for its clip's length in Time.time, or for ever when looping.
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		float len;
		public float length { get { return len; } }
		// Stand-in only: a silent clip with a name and a length in seconds.
		public static AudioClip Create(string name, float length) {
			return new AudioClip { name = name, len = length };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		[NonSerialized] bool playing;
		[NonSerialized] float started;

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time - started < clip.length); }
		}

		public void Play() {
			playing = true;
			started = Time.time;
		}

		public void Stop() { playing = false; }

		void OnEnable() { if (playOnAwake && clip != null) Play(); }

		void OnDisable() { Stop(); }
	}

	public class AudioListener : Behaviour { }
}
