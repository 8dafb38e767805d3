using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour {
	public static Pool I;
	private Dictionary<GameObject, List<GameObject>> kept = new Dictionary<GameObject, List<GameObject>>();
	private Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
	}

	/// <summary>
	/// Gives back a kept instance of the prefab, re-parented and active again, or a new one.
	/// </summary>
	public GameObject create(GameObject prefab, Transform parent) {
		List<GameObject> list;
		if (kept.TryGetValue(prefab, out list) && list.Count > 0) {
			GameObject go = list[list.Count-1];
			list.RemoveAt(list.Count-1);
			go.transform.parent = parent;
			go.SetActive(true);
			return go;
		}
		GameObject obj = Instantiate(prefab, parent);
		prefabOf[obj] = prefab;
		return obj;
	}

	/// <summary>
	/// Takes the object out of play and keeps it for its prefab. Flushing a kept one changes nothing.
	/// </summary>
	public void flush(GameObject go) {
		go.SetActive(false);
		GameObject prefab;
		if (prefabOf.TryGetValue(go, out prefab)) {
			if (!kept.ContainsKey(prefab)) {
				kept[prefab] = new List<GameObject>();
			}
			if (!kept[prefab].Contains(go)) {
				kept[prefab].Add(go);
			}
		}
	}
}
