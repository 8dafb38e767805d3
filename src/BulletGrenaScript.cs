/*
 * Flies a pooled grenade from the start to the target given in fromTo over one second along a
 * raised arc, then spawns the ex object at the landing spot and flushes itself; setpause freezes
 * its progress.
 */
using UnityEngine;
using System.Collections;

public class BulletGrenaScript : MonoBehaviour {
	bool paused = false;
	Vector2 pos, target;
	public	GameObject	ex;
	
	public void awake(float[] fromTo){
		pos = new Vector2(fromTo[0], fromTo[1]);
		transform.localPosition = new Vector3(pos.x, pos.y, -250);
		target = new Vector2(fromTo[2], fromTo[3]);
		if(target.y > AdvancedMath.I.getTopY()){
			target.y = AdvancedMath.I.getTopY();
		}
		paused = false;
		enable();
		StartCoroutine("upd");
	}
	public void sleep(){
		disable();
		Pool.I.flush(gameObject);
	}
	void enable() {
		GetComponent<SpriteRenderer>().enabled = true;
	}
	void disable () {
		GetComponent<SpriteRenderer>().enabled = false;
	}
	void explode(){
		GameObject go = Pool.I.create(ex, transform.parent);
		go.SendMessage("awake", transform.localPosition);
		sleep();
	}
	public void setpause(){
		paused = true;
	}
	public void setunpause(){
		paused = false;
	}
	IEnumerator upd () {
		float timeTo = 1;
		float posZ = AdvancedMath.I.getZ(target.y);
		float t  = 0;
		while(t < 1){
			if(!paused){
				float h = Mathf.Lerp(pos.x, target.x, t);
				float v = Mathf.Lerp(pos.y, target.y, t);

				// The arc peaks at t = 0.5, where sin(π/2)*300 lifts it 300 units above the
				// straight line, and drops back to 0 at both ends.
				float k = Mathf.Sin(t*Mathf.PI)*300;
				v += k;

				t += Time.deltaTime/timeTo;

				transform.localPosition = new Vector3(h, v, posZ);
			}
			yield return null;
		}
		// The last frame in the loop drew a t below 1, so this sets the exact landing point before
		// exploding.
		transform.localPosition = new Vector3(target.x, target.y, posZ);
		explode();
	}
}
