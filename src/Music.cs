using UnityEngine;

public class Music : MonoBehaviour {
	public static Music I;
	public AudioClip game;
	private AudioSource src;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
		src = gameObject.AddComponent<AudioSource>();
	}

	public void setVolume(float vol) {
		src.volume = vol;
	}

	/// <summary>
	/// Starts the looping game music unless it is already playing.
	/// </summary>
	public void norm() {
		if (!src.isPlaying) {
			src.clip = game;
			src.loop = true;
			src.Play();
		}
	}
}
