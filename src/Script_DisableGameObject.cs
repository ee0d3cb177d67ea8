/*
 * Deactivates its own game object at the end of the frame in which Start runs.
 */
using UnityEngine;
using System.Collections;

public class Script_DisableGameObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		StartCoroutine ("hideObject");
	}

	IEnumerator hideObject () {
		yield return new WaitForEndOfFrame ();
		gameObject.SetActive(false);
	}
}
