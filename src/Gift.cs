using UnityEngine;

/// <summary>
/// A coin or heart dropped by a zombie. Shot once, it adds its money, and its heart while below
/// MAX_HEART, saves, and goes back to the pool.
/// </summary>
public class Gift : MonoBehaviour {
	public int money;
	public int heart;

	public void awake(Vector3 pos) {
		transform.localPosition = pos;
	}

	public void shootGift() {
		Prefs.I.MONEY += money;
		if (Prefs.I.HEART + heart <= Prefs.I.MAX_HEART) {
			Prefs.I.HEART += heart;
		}
		Prefs.I.save();
		Pool.I.flush(gameObject);
	}
}
