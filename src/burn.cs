/*
 * A pooled fire effect that damages its parent over time. awake starts the WaitFor coroutine,
 * which sends damage scaled by frame time for about tim seconds. The end animation then plays and
 * EndFor recycles the effect one second later. endBurn can cut this short, and pausing halts both
 * progress and damage.
 */
using UnityEngine;
using System.Collections;

public class burn : MonoBehaviour {
	private bool paused;
	private float tim = 5;
	private float damage = 5;
	private bool endingBurn;

	private Animator anim;
	private SpriteRenderer spr1;
	private SpriteRenderer spr2;

	void Awake() {
		anim = GetComponent<Animator>();
		spr1 = transform.Find("fire").GetComponent<SpriteRenderer>();
		spr2 = transform.Find("glo1").GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// dam is a rate per second. The effect is centred on its parent.
	/// </summary>
	public void awake(float dam) {
		transform.localPosition = Vector3.zero;
		endingBurn = false;
		damage = dam;
		enable();
		anim.Play("start_burn", -1, 0f);
		StartCoroutine("WaitFor");
		paused = false;
	}

	public void sleep() {
		endingBurn = false;
		StopAllCoroutines();
		disable();
		Pool.I.flush(gameObject);
	}

	public void endBurn() {
		// Once WaitFor has finished naturally, endingBurn is set, and further endBurn calls do
		// nothing.
		if (!endingBurn) {
			StopAllCoroutines();
			StartCoroutine("EndFor");
			anim.Play("end_burn", -1, 0f);
		}
	}

	private void enable() {
		anim.enabled = true;
		spr1.enabled = true;
		spr2.enabled = true;
	}

	private void disable() {
		anim.enabled = false;
		spr1.enabled = false;
		spr2.enabled = false;
	}

	public void setpause() {
		paused = true;
	}
	public void setunpause() {
		paused = false;
	}

	IEnumerator WaitFor() {
		float t = 0;
		// t rises by deltaTime/5 each frame, so it reaches 1 after 5 unpaused seconds. The total
		// damage sent is about dam×5.
		while (t < 1) {
			if (!paused) {
				t += Time.deltaTime/tim;
				transform.parent.SendMessage("burn", damage*Time.deltaTime, SendMessageOptions.DontRequireReceiver);
			}
			yield return null;
		}
		StartCoroutine("EndFor");
		anim.Play("end_burn", -1, 0f);
		endingBurn = true;
	}

	/// <summary>
	/// The one-second wait gives the end_burn animation time to play before the effect is recycled.
	/// </summary>
	IEnumerator EndFor() {
		yield return new WaitForSeconds(1);
		sleep();
	}
}
