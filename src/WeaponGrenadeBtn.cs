/*
 * Throws one grenade per button click while any are left, firing it through the gun's shoot. left
 * is zero until restart refills it to grenades.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponGrenadeBtn : MonoBehaviour {
	public static WeaponGrenadeBtn I;
	public GameObject grenade;
	public int grenades = 3;
	private int left;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
	}

	void Start () {
		GetComponent<Button>().onClick.AddListener(throwGrenade);
	}

	public void restart() {
		left = grenades;
	}

	private void throwGrenade() {
		if (left > 0) {
			left--;
			ShooterControl.I.shoot(grenade);
		}
	}
}
