// Stands in for the game engine's legacy animation API (Animation, AnimationState, AnimationClip): bookkeeping of
// named states and their time, advanced with the frame time; nothing is posed or drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	/// <summary>
	/// Only StopSameLayer exists, and Play ignores its mode: StartState stops every other state, as
	/// though all states shared one layer.
	/// </summary>
	public enum PlayMode { StopSameLayer = 0 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object {
		float len;
		public float length { get { return len; } }
		public WrapMode wrapMode { get; set; }
		public AnimationClip() { }
		// Stand-in only: a clip with a name and a length in seconds.
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) {
			this.name = name; len = length; this.wrapMode = wrapMode;
		}
	}

	public class AnimationState {
		internal Animation owner;
		internal bool queued, waiting;   // a queued clone; still waiting for its turn
		float t;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get { owner?.Sync(); return t; } set { owner?.Sync(); t = value; } }
		internal float rawTime { get { return t; } set { t = value; } }
		internal bool Loops { get { WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong; } }
		internal bool Clamps { get { return (wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode) == WrapMode.ClampForever; } }
		// Seconds until it ends (loops: the end of the current cycle), at its speed.
		internal float Remaining(bool cycleEnd) {
			if (speed <= 0f) return float.PositiveInfinity;
			if (Loops) return cycleEnd && length > 0f ? (length - t % length) / speed : float.PositiveInfinity;
			return Math.Max(0f, length - t) / speed;
		}
	}

	public class Animation : Behaviour, IEnumerable {
		public AnimationClip clip { get; set; }
		AnimationClip[] clips = new AnimationClip[0];   // the clips the component holds and their state names
		string[] clipNames = new string[0];
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		[NonSerialized] List<AnimationState> list;
		[NonSerialized] float last;

		List<AnimationState> States {
			get {
				if (list == null) {
					list = new List<AnimationState>();
					for (int i = 0; i < clips.Length; i++) if (clips[i] != null) NewState(clips[i], clipNames[i]);
					if (clip != null && Find(clip.name) == null) NewState(clip, clip.name);
				}
				return list;
			}
		}

		AnimationState NewState(AnimationClip c, string n) {
			var s = new AnimationState { owner = this, clip = c, name = n, wrapMode = c.wrapMode };
			list.Add(s);
			return s;
		}

		AnimationState Find(string n) {
			foreach (AnimationState s in States) if (!s.queued && s.name == n) return s;
			return null;
		}

		void OnEnable() {
			if (playAutomatically && clip != null) Play();
		}

		// Brings every state up to the frame time: time advances at each state's speed; a state that does not loop
		// stops at its end (ClampForever holds it there); a queued clone starts once the others are done (a
		// looping state is done at the end of its current cycle).
		internal void Sync() {
			float now = (float)Time.timeD, dt = now - last;   // frame time, also inside fixed steps
			last = now;
			if (dt <= 0f || list == null) return;
			for (int guard = 0; guard < 1000; guard++) {
				List<AnimationState> running = list.FindAll(s => s.enabled && !(s.Clamps && s.rawTime >= s.length));
				bool queue = list.Exists(s => s.waiting), busy = false;
				float step = dt;
				foreach (AnimationState s in running) step = Math.Min(step, s.Remaining(queue));
				foreach (AnimationState s in running) {
					bool ends = s.Remaining(queue) <= step;
					s.rawTime += step * s.speed;
					if (!ends) busy = true;
					else if (s.Clamps) s.rawTime = s.length;
					else if (!s.Loops) Halt(s);
				}
				dt -= step;
				if (queue && !busy) StartState(list.Find(s => s.waiting));
				else if (dt <= 0f) break;
			}
		}

		void Halt(AnimationState s) {
			s.enabled = false;
			s.weight = 0f;
			s.rawTime = 0f;
			if (s.queued && !s.waiting) list.Remove(s);
		}

		void StartState(AnimationState s) {
			foreach (AnimationState o in list.ToArray()) if (o != s && !o.waiting) Halt(o);
			s.waiting = false;
			s.enabled = true;
			// Weight jumps straight to 1, with no blending against other states.
			s.weight = 1f;
		}

		public AnimationState this[string name] { get { Sync(); return Find(name); } }

		public bool IsPlaying(string name) {
			Sync();
			return States.Exists(s => s.enabled && s.name == name);
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode) {
			if (clip == null) return false;
			if (Find(clip.name) == null) NewState(clip, clip.name);
			return Play(clip.name, mode);
		}

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) {
			Sync();
			AnimationState s = Find(animation);
			if (s == null) return false;
			StartState(s);
			return true;
		}

		/// <summary>
		/// No fade: fadeLength is ignored and the state starts at once, where the engine's
		/// CrossFade fades it in over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) {
			Play(animation, mode);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) {
			Sync();
			AnimationState s = Find(animation);
			if (s == null) return null;
			AnimationState c = NewState(s.clip, s.name);
			c.speed = s.speed; c.wrapMode = s.wrapMode; c.queued = true; c.waiting = true;
			if (queue == QueueMode.PlayNow || !list.Exists(o => o != c && (o.enabled || o.waiting))) StartState(c);
			return c;
		}

		/// <summary>
		/// Likewise without a fade; it behaves exactly as PlayQueued.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) {
			return PlayQueued(animation, queue, mode);
		}

		public void Stop() {
			Sync();
			foreach (AnimationState s in States.ToArray()) { s.waiting = false; Halt(s); }
		}

		public void Stop(string name) {
			Sync();
			foreach (AnimationState s in States.ToArray()) if (s.name == name) { s.waiting = false; Halt(s); }
		}

		public void Rewind(string name) {
			Sync();
			foreach (AnimationState s in States) if (s.name == name) s.rawTime = 0f;
		}

		public AnimationClip GetClip(string name) {
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName) {
			AnimationState s = Find(newName);
			if (s != null) s.clip = clip; else NewState(clip, newName);
			int i = Array.IndexOf(clipNames, newName);
			if (i < 0) {
				i = clips.Length;
				Array.Resize(ref clips, i + 1);
				Array.Resize(ref clipNames, i + 1);
			}
			clips[i] = clip;
			clipNames[i] = newName;
		}

		public IEnumerator GetEnumerator() { Sync(); return States.ToArray().GetEnumerator(); }
	}
}
