/*
 * A pooled bullet that is launched along a randomised heading and flies until it leaves the screen
 * or hits a tagged collider. On a hit it may roll a critical, sends damage and a push-back value
 * to the collider's parent, and returns itself to the pool. The active and paused flags together
 * gate both movement and hits.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
	public float damage = 1;
	public float getBack = 0;
	public float distanceFromCenter = 5;
	public float randomAngle = 5;
	public float bulletSpeed = 10;
	public float randomSpeed = 5;
	private float speedRnd;
	[Range(0.1f, 1.0f)]
	public float crit;
	public float critMult = 2;
	private bool paused;
	private bool active;

	/// <summary>
	/// After rotating, the bullet is moved distanceFromCenter along its own down axis, so it starts
	/// that far out along the firing direction.
	/// </summary>
	public void awake(float[] fromTo) {
		transform.localPosition = new Vector3(fromTo[0], fromTo[1], -250);
		float dif = Random.Range(-randomAngle*0.5f, randomAngle*0.5f);
		transform.rotation = Quaternion.Euler(0, 0, fromTo[4]+dif);
		speedRnd = Random.Range(-randomSpeed*0.5f, randomSpeed*0.5f);
		paused = false;
		enable();
		// This runs after enable, and Translate uses the rotation already set, so the offset
		// follows the randomised heading.
		transform.Translate(Vector3.down*distanceFromCenter);
	}

	public void sleep() {
		disable();
		Pool.I.flush(gameObject);
	}

	private void enable() {
		GetComponent<SpriteRenderer>().enabled = true;
		active = true;
	}

	private void disable() {
		GetComponent<SpriteRenderer>().enabled = false;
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
			transform.Translate(Vector3.down*(bulletSpeed+speedRnd)*Time.deltaTime*10);
			Vector3 v = transform.position;
			// This is the same culling as the rocket: there is no right-edge test, and the margin
			// is 50 units.
			if (v.x < AdvancedMath.I.getMinX()-50 || v.y > AdvancedMath.I.getMaxY()+50 || v.y < AdvancedMath.I.getMinY()-50) {
				sleep();
			}
		}
	}

	void OnTriggerStay2D(Collider2D coll) {
		if (active && !paused) {
			
			// The head roll halves Random.value, which doubles the crit chance. For example, crit
			// 0.3 gives a 0.6 chance on the head, and any crit of 0.5 or more always crits there.
			// With damage 1 and critMult 2, a crit deals 3.
			float critDamage = 0;
			if (coll.gameObject.tag == "headCollider") {
				if (Random.value/2 < crit) {
					critDamage = damage*critMult;
				}
				// The damage message goes first, then the push-back. Calling sleep clears active,
				// so later trigger steps are ignored.
				coll.transform.parent.SendMessage("shootOnHead", damage+critDamage);
				coll.transform.parent.SendMessage("getBack", getBack);
				sleep();
			} else
				if (coll.gameObject.tag == "bodyCollider") {
				if (Random.value < crit) {
					critDamage = damage*critMult;
				}
				coll.transform.parent.SendMessage("shootOnBody", damage+critDamage);
				coll.transform.parent.SendMessage("getBack", getBack);
				sleep();
			} else
				if (coll.gameObject.tag == "legsCollider") {
				if (Random.value < crit) {
					critDamage = damage*critMult;
				}
				coll.transform.parent.SendMessage("shootOnLegs", damage+critDamage);
				coll.transform.parent.SendMessage("getBack", getBack);
				sleep();
			} else
				if (coll.gameObject.tag == "advCollider") {
				if (Random.value < crit) {
					critDamage = damage*critMult;
				}
				coll.transform.parent.SendMessage("shootOnAdvanced", damage+critDamage);
				coll.transform.parent.SendMessage("getBack", getBack);
				sleep();
			} else
				if (coll.gameObject.tag == "giftCollider") {
				coll.transform.parent.SendMessage("shootGift");
				sleep();
			}
		}
	}
}
