/*
 * Moves a pooled projectile along its local down axis like the flare shot, but without trails and
 * without stopping on hits: each tagged collider it enters gets damage and a getBack value sent to
 * its parent, and the shot leaves only once it passes the screen bounds.
 */
using UnityEngine;

public class BulletPiercerScript : MonoBehaviour {
	public float		damage	=	1;
	public float		distanceFromCenter	=	5;
	public float		randomAngle	=	5;
	public float		bulletSpeed	=	10;
	public float		randomSpeed	=	5;
	public float 		getBack;
	float				speedRnd;
	bool paused = false, active;

	public void awake(float[] fromTo){
		transform.localPosition = new Vector3(fromTo[0], fromTo[1], -250);
		float rota = Random.Range(-randomAngle*.5f, randomAngle*.5f);
		transform.rotation = Quaternion.Euler(0,0, fromTo[4]+rota);
		speedRnd = Random.Range(-randomSpeed*.5f, randomSpeed*.5f);
		paused = false;
		enable();
		transform.Translate(Vector3.down * distanceFromCenter);
	}
	public void sleep(){
		disable();
		Pool.I.flush(gameObject);
	}
	void enable(){
		transform.Find ("go").GetComponent<SpriteRenderer>().enabled = true;
		active = true;
	}
	void disable(){
		transform.Find ("go").GetComponent<SpriteRenderer>().enabled = false;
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
			transform.Translate(Vector3.down * (bulletSpeed+speedRnd) * Time.deltaTime*10);
			Vector3 pos = transform.position;
			// Out of bounds means more than 50 units left of min X, above max Y or below min Y.
			if(pos.x < AdvancedMath.I.getMinX()-50 || pos.y > AdvancedMath.I.getMaxY()+50 || pos.y < AdvancedMath.I.getMinY()-50){
				sleep();
			}
		}
	}
	/// <summary>
	/// Enter fires once for each new overlap, so a target is struck once per pass while the shot
	/// keeps flying.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll){
		if(active && !paused){
			if(coll.gameObject.tag == "headCollider"){
				coll.transform.parent.SendMessage("shootOnHead", damage);
				coll.transform.parent.SendMessage("getBack", getBack);
			} else if(coll.gameObject.tag == "bodyCollider"){
				coll.transform.parent.SendMessage("shootOnBody", damage);
				coll.transform.parent.SendMessage("getBack", getBack);
			} else if(coll.gameObject.tag == "legsCollider"){
				coll.transform.parent.SendMessage("shootOnLegs", damage);
				coll.transform.parent.SendMessage("getBack", getBack);
			} else if(coll.gameObject.tag == "advCollider"){
				coll.transform.parent.SendMessage("shootOnAdvanced", damage);
				coll.transform.parent.SendMessage("getBack", getBack);
			} else if(coll.gameObject.tag == "giftCollider"){
				coll.transform.parent.SendMessage("shootGift");
			}

		}
	}
}
