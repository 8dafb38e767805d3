/*
 * Plays sound clips through one shared SoundManager, which the static play calls create on first
 * use when no scene has one. Each call becomes a coroutine on that instance, so its delay waits on
 * game time.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	public static SoundManager I;
	private AudioSource src;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
		src = gameObject.AddComponent<AudioSource>();
	}

	public static void play(AudioClip clip) {
		play(clip, 1f, 0, false);
	}

	public static void play(AudioClip clip, float vol) {
		play(clip, vol, 0, false);
	}

	/// <summary>
	/// Plays the clip at vol after delay seconds; a looping clip gets an AudioSource of its own.
	/// </summary>
	public static void play(AudioClip clip, float vol, float delay, bool loop) {
		if (I == null) {
			// The new component's Awake sets I, so the next line finds it.
			new GameObject("SoundManager").AddComponent<SoundManager>();
		}
		I.StartCoroutine(I.playAfter(clip, vol, delay, loop));
	}

	IEnumerator playAfter(AudioClip clip, float vol, float delay, bool loop) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		if (loop) {
			AudioSource s = gameObject.AddComponent<AudioSource>();
			s.clip = clip;
			s.volume = vol;
			s.loop = true;
			s.Play();
		} else {
			src.PlayOneShot(clip, vol);
		}
	}
}
