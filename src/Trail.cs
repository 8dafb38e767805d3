using UnityEngine;
using System.Collections;

/// <summary>
/// A puff left behind a flying shot; it goes back to the pool after time seconds.
/// </summary>
public class Trail : MonoBehaviour {
	public float time = 0.3f;

	public void awake(Vector3 pos) {
		transform.localPosition = pos;
		StartCoroutine("fade");
	}

	IEnumerator fade() {
		yield return new WaitForSeconds(time);
		Pool.I.flush(gameObject);
	}
}
