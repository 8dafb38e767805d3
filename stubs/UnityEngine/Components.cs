// Stand-in for the Unity engine (a host that no registry serves): sprites, sound, animation and 2D
// physics keep their state only; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine {
	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying;

		public void Play() {
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip shot, float volumeScale) {
		}
	}

	/// <summary>
	/// Plays states by name. Clip ends stand in for animation events: the host gives a state a
	/// length and a method, sent to the object once the state has run that long (time × speed).
	/// </summary>
	public class Animator : Behaviour {
		public float speed = 1;
		public string state;
		float time;
		bool ended;
		Dictionary<string, (float length, string method)> ends = new Dictionary<string, (float, string)>();

		public void clipEnd(string clip, float length, string method) {
			ends[clip] = (length, method);
		}

		public void Play(string clip) {
			if (clip != state) Play(clip, -1, 0);
		}

		public void Play(string clip, int layer, float normalizedTime) {
			state = clip;
			time = 0;
			ended = false;
		}

		internal void advance(float dt) {
			if (ended || state == null || !ends.TryGetValue(state, out var end)) return;
			time += dt * speed;
			if (time >= end.length) {
				ended = true;
				SendMessage(end.method);
			}
		}
	}

	public class Collider2D : Behaviour {
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class Rigidbody2D : Component {
		public bool awake = true;

		public void WakeUp() {
			awake = true;
		}

		public void Sleep() {
			awake = false;
		}
	}
}
