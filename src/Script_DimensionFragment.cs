/*
 * A collectible that flies toward a screen point once the player's edge collider touches it, then
 * updates the level's fragment counter and removes itself. OnTriggerEnter2D sets collected and
 * isMoving, and FixedUpdate then moves it at 30 units per second.
 */
using UnityEngine;
using System.Collections;

public class Script_DimensionFragment : MonoBehaviour
{
	public bool collected;
	private bool isMoving;
	private Vector3 targetPosition;
	private Script_LevelManager levelManager;
	private AudioSource fragmentAudio;
	
	private AudioClip fragmentClip;

	// Use this for initialization
	void Start ()
	{
		fragmentAudio = GetComponent<AudioSource> ();
		fragmentClip = Resources.Load<AudioClip> ("Audio/InGame/FragmentCollected");
		isMoving = false;
		collected = false;
		levelManager = GameObject.Find ("ScriptContainer").GetComponent<Script_LevelManager> ();
	}
	
	void FixedUpdate ()
	{
		if (collected) {
			// Recomputed every step, so the target follows the camera; it is the point 75% across
			// and 80% up the screen.
			targetPosition = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width * 0.75f, Screen.height * 0.8f, 0));
			transform.position = Vector3.MoveTowards (transform.position, targetPosition, 30 * Time.deltaTime);

			if (transform.position == targetPosition && isMoving) {
				levelManager.updateFragmentUI ();
				gameObject.GetComponentInChildren<SpriteRenderer> ().enabled = false;
				// Destruction waits the clip's length so the pickup sound can finish, and clearing
				// isMoving keeps this block to one run.
				StartCoroutine ("destroySelf", fragmentClip.length);
				isMoving = false;
			}
		}
	}

	IEnumerator destroySelf (float seconds)
	{
		yield return new WaitForSeconds (seconds);
		Destroy (gameObject);
	}

	void OnTriggerEnter2D (Collider2D hit)
	{
		if (hit.tag == "Player" && hit is EdgeCollider2D) {
			GetComponent<BoxCollider2D> ().enabled = false;
			Destroy (transform.Find ("FragmentAnimation").transform.Find ("GlowEffect").gameObject);
			fragmentAudio.PlayOneShot (fragmentClip);
			collected = true;
			isMoving = true;
		}
	}
}
