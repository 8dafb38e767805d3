/*
 * Opens the given URL through the platform's default handler, so a UI event can pass the address
 * as its argument.
 */
using UnityEngine;

public class GetURL : MonoBehaviour {

	public void getURL(string url) {
		Application.OpenURL(url);
	}
}
