/*
 * Removes its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {
	void Awake(){
		Destroy(gameObject);
	}
}
