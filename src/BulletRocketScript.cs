/*
 * A pooled rocket projectile: awake places and aims it from a float array, Update flies it while
 * dropping trail pieces, and it returns itself to the pool once it leaves the play area. Any of
 * the four zombie collider tags makes it spawn a pooled copy of ex at its position and recycle
 * itself, while a gift collider only receives shootGift. The active and paused flags together gate
 * both movement and collision handling.
 */
using UnityEngine;

public class BulletRocketScript : MonoBehaviour {
	private float randomAngle = 5;
	private float bulletSpeed = 40;
	private float randomSpeed = 10;
	private float speedRnd;
	private float trailVolume = 0.05f;
	private float tim;
	private bool paused;
	public GameObject ex;
	public GameObject[] trails;
	private Animator anim;
	private SpriteRenderer spr1;
	private SpriteRenderer spr2;
	private SpriteRenderer spr3;
	private bool active;

	void Awake() {
		anim = GetComponent<Animator>();
		spr1 = GetComponent<SpriteRenderer>();
		spr2 = transform.Find("glo1").GetComponent<SpriteRenderer>();
		spr3 = transform.Find("fire_0001").GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Only fromTo[0] and fromTo[1] (local x and y) and fromTo[4] (the base angle in degrees) are
	/// read. With randomAngle 5 the heading varies by up to ±2.5°, and with randomSpeed 10 the
	/// speed ends up between 35 and 45.
	/// </summary>
	public void awake(float[] fromTo) {
		transform.localPosition = new Vector3(fromTo[0], fromTo[1], -250);
		float dif = Random.Range(-randomAngle*0.5f, randomAngle*0.5f);
		transform.rotation = Quaternion.Euler(0, 0, fromTo[4]+dif);
		speedRnd = Random.Range(-randomSpeed*0.5f, randomSpeed*0.5f);
		enable();
		anim.Play("bullet_rocket", -1, 0f);
		paused = false;
	}

	public void sleep() {
		disable();
		Pool.I.flush(gameObject);
	}

	private void enable() {
		anim.enabled = true;
		spr1.enabled = true;
		spr2.enabled = true;
		spr3.enabled = true;
		active = true;
	}

	private void disable() {
		anim.enabled = false;
		spr1.enabled = false;
		spr2.enabled = false;
		spr3.enabled = false;
		active = false;
	}

	public void setpause() {
		paused = true;
	}
	public void setunpause() {
		paused = false;
	}

	void Update () {
		if (active && !paused) {
			// tim accumulates frame time until it reaches trailVolume (0.05 s), then one randomly
			// chosen trail prefab is pooled at the rocket's position and tim restarts from zero.
			if (tim >= trailVolume) {
				GameObject trail = trails[Random.Range(0, trails.Length)];
				GameObject piece = Pool.I.create(trail, transform.parent);
				piece.SendMessage("awake", transform.localPosition);
				tim = 0;
			} else {
				tim += Time.deltaTime;
			}
			// Motion is along the rotated local down axis, scaled by 10, so a base speed of 40
			// covers about 400 units per second.
			transform.Translate(Vector3.down*(bulletSpeed+speedRnd)*Time.deltaTime*10);
			Vector3 v = transform.position;
			// There is no right-edge test, so the rocket is recycled only past the left edge, or
			// above or below the screen bounds with a 50-unit margin.
			if (v.x < AdvancedMath.I.getMinX()-50 || v.y > AdvancedMath.I.getMaxY()+50 || v.y < AdvancedMath.I.getMinY()-50) {
				sleep();
			}
		}
	}

	void OnTriggerStay2D(Collider2D coll) {
		// OnTriggerStay2D fires on every physics step while overlapping, and a gift hit does not
		// recycle the rocket, so shootGift can be sent repeatedly.
		if (active && !paused && coll.gameObject.tag == "headCollider") {
			explode();
			sleep();
		} else if (active && !paused && coll.gameObject.tag == "bodyCollider") {
			explode();
			sleep();
		} else if (active && !paused && coll.gameObject.tag == "legsCollider") {
			explode();
			sleep();
		} else if (active && !paused && coll.gameObject.tag == "advCollider") {
			explode();
			sleep();
		} else if (active && !paused && coll.gameObject.tag == "giftCollider") {
			coll.transform.parent.SendMessage("shootGift");
		}
	}

	/// <summary>
	/// The explosion shares the rocket's parent, so the rocket's local position places it in the
	/// same space.
	/// </summary>
	private void explode() {
		GameObject go = Pool.I.create(ex, transform.parent);
		go.SendMessage("awake", transform.localPosition);
		sleep();
	}
}
