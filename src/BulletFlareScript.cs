/*
 * Drives a pooled projectile: awake places and aims it, Update moves it along its local down axis
 * and drops random trail pieces, and it hands itself to Pool.I.flush once off screen or on
 * touching a tagged collider. The active and paused flags gate Update and the trigger handler
 * alike, and active stays false until awake runs.
 */
using UnityEngine;

public class BulletFlareScript : MonoBehaviour {
	public float		fireDamage	=	1;
	public float		distanceFromCenter	=	5;
	public float		randomAngle	=	5;
	public float		bulletSpeed	=	10;
	public float		randomSpeed	=	5;
	float				speedRnd;
	float				trailVolume = 0.05f;
	float 				tim = 0, vol = 1;
	bool				paused = false;
	public	GameObject	fire;
	public	GameObject[]	trails;
	Animator			anim;
	public AudioClip	fireSound;
	SpriteRenderer		spr1, spr2;
	bool active;

	void Awake(){
		anim = GetComponent<Animator>();
		spr1 = GetComponent<SpriteRenderer>();
		// Needs a child named glo1 with a SpriteRenderer; enable and disable switch both sprites
		// together.
		spr2 = transform.Find("glo1").GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// fromTo[0] and fromTo[1] give the start and fromTo[4] the angle, jittered by up to half of
	/// randomAngle either way; translating after rotating moves the start distanceFromCenter along
	/// the firing direction.
	/// </summary>
	public void awake(float[] fromTo){
		transform.localPosition = new Vector3(fromTo[0], fromTo[1], -250);
		float rota = Random.Range(-randomAngle*.5f, randomAngle*.5f);
		transform.rotation = Quaternion.Euler(0,0, fromTo[4]+rota);
		enable();
		anim.Play("bullet_flare", -1, 0);
		speedRnd = Random.Range(-randomSpeed*.5f, randomSpeed*.5f);
		paused = false;
		transform.Translate(Vector3.down * distanceFromCenter);
	}
	public void sleep(){
		disable();
		Pool.I.flush(gameObject);
	}
	void enable(){
		anim.enabled = true;
		spr1.enabled = true;
		spr2.enabled = true;
		active = true;
	}
	void disable(){
		anim.enabled = false;
		spr1.enabled = false;
		spr2.enabled = false;
		active = false;
	}
	public void setpause(){
		paused = true;
	}
	public void setunpause(){
		paused = false;
	}
	void Update () {
		if(active && !paused){
			// tim sums frame time, and once it reaches 0.05 a trail spawns and tim restarts from
			// 0.
			if(tim >= trailVolume){
				GameObject trail = trails[Random.Range(0, trails.Length)];
				GameObject piece = Pool.I.create(trail, transform.parent);
				piece.SendMessage("awake", transform.localPosition);
				tim = 0;
			} else {
				tim += Time.deltaTime;
			}

			
			// With the defaults speedRnd lies in -2.5..2.5, so after the factor of 10 the shot
			// covers 75 to 125 units per second.
			transform.Translate(Vector3.down * (bulletSpeed+speedRnd) * Time.deltaTime*10);
			Vector3 pos = transform.position;
			if(pos.x < AdvancedMath.I.getMinX()-50 || pos.y > AdvancedMath.I.getMaxY()+50 || pos.y < AdvancedMath.I.getMinY()-50){
				sleep();
			}
		}
	}
	void OnTriggerStay2D(Collider2D coll){
		// Stay fires on every physics step while overlapping; sleep clears active, so a shot acts
		// on one hit only. Fire is created under the hit object's parent.
		if(active && !paused){
			string tag = coll.gameObject.tag;
			Transform from = coll.gameObject.transform.parent.transform;
			if(tag == "headCollider"){
				SoundManager.play(fireSound, vol, 0, false);
				GameObject go = Pool.I.create(fire, from);
				go.SendMessage("awake", fireDamage);
				sleep();
			} else if(tag == "bodyCollider"){
				SoundManager.play(fireSound, vol, 0, false);
				GameObject go = Pool.I.create(fire, from);
				go.SendMessage("awake", fireDamage);
				sleep();
			} else if(tag == "legsCollider"){
				SoundManager.play(fireSound, vol, 0, false);
				GameObject go = Pool.I.create(fire, from);
				go.SendMessage("awake", fireDamage);
				sleep();
			} else if(tag == "advCollider"){
				SoundManager.play(fireSound, vol, 0, false);
				GameObject go = Pool.I.create(fire, from);
				go.SendMessage("awake", fireDamage);
				sleep();
			} else if(coll.gameObject.tag == "giftCollider"){
				coll.transform.parent.SendMessage("shootGift");
				sleep();
			}

		}
	}
}
