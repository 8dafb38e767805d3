using UnityEngine;

public class AdvancedMath : MonoBehaviour {
	public static AdvancedMath I;

	// The visible field's edges, and the band zombies walk in, in Level-local units.
	public float minX;
	public float maxY;
	public float minY;
	public float topY;
	public float bottomY;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
	}

	public float getMinX() {
		return minX;
	}

	public float getMaxY() {
		return maxY;
	}

	public float getMinY() {
		return minY;
	}

	public float getTopY() {
		return topY;
	}

	public float getBottomY() {
		return bottomY;
	}

	/// <summary>
	/// Depth from y: the bottom of the band draws in front at -200, the top behind at -100, both
	/// behind the shots at -250.
	/// </summary>
	public float getZ(float y) {
		return -200f + Mathf.Clamp01((y - bottomY) / (topY - bottomY)) * 100f;
	}
}
