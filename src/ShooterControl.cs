using UnityEngine;

/// <summary>
/// The player's gun, on char1 in Level. While press is held it fires bullet every rate seconds
/// toward aim, a point in Level that the input sets.
/// </summary>
public class ShooterControl : MonoBehaviour {
	public static ShooterControl I;
	public GameObject bullet;
	public float rate = 0.2f;
	public bool press;
	public Vector3 aim;
	public int shots;
	private float tim;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
	}

	public void again() {
		press = false;
		tim = 0;
	}

	void Update () {
		tim += Time.deltaTime;
		if (press && tim >= rate) {
			tim = 0;
			shoot(bullet);
		}
	}

	/// <summary>
	/// Sends the shot x, y, aim x, aim y and the angle that turns its local down toward the aim.
	/// </summary>
	public void shoot(GameObject prefab) {
		Vector3 from = transform.localPosition;
		float angle = Mathf.Atan2(aim.x - from.x, from.y - aim.y) * Mathf.Rad2Deg;
		GameObject go = Pool.I.create(prefab, transform.parent);
		go.SendMessage("awake", new float[5]{from.x, from.y, aim.x, aim.y, angle});
		shots++;
	}
}
