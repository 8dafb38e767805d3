/*
 * A pooled explosion that plays its animation and sound and briefly enables its trigger so
 * overlapping body and advanced colliders take damage. It also sends shootGift to gifts. sleep
 * hides its sprites and returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {
	private Animator anim;
	public AudioClip exSound;

	public float damage = 50;

	void Awake() {
		anim = GetComponent<Animator>();
	}

	public void awake(Vector3 pos) {
		transform.localPosition = pos;
		anim.Play("explo", -1, 0f);
		transform.Find("grenaEx").GetComponent<SpriteRenderer>().enabled = true;
		transform.Find("glo1").GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Rigidbody2D>().WakeUp();
		SoundManager.play(exSound);
		// The collider stays on for only 0.1 s, but OnTriggerStay2D fires every physics step in
		// that window, so one target can take damage several times.
		StartCoroutine("wait");
	}

	IEnumerator wait () {
		yield return new WaitForSeconds(0.1f);
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().Sleep();
	}

	public void sleep() {
		transform.Find("grenaEx").GetComponent<SpriteRenderer>().enabled = false;
		transform.Find("glo1").GetComponent<SpriteRenderer>().enabled = false;
		Pool.I.flush(gameObject);
	}

	void OnTriggerStay2D(Collider2D coll)
	{
		// Only body and advanced colliders take damage here; head and legs tags are ignored.
		if (coll.gameObject.tag == "bodyCollider") {
			coll.transform.parent.SendMessage("shootOnBody", damage);
		}
		if (coll.gameObject.tag == "advCollider") {
			coll.transform.parent.SendMessage("shootOnAdvanced", damage);
		}
		if (coll.gameObject.tag == "giftCollider") {
			coll.transform.parent.SendMessage("shootGift");
		}
	}
}
