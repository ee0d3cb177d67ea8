/*
 * A trigger on the water platform's floor that tells the platform whether the player stands on it
 * and carries the player along.
 */
using UnityEngine;

public class Script_WaterPlatformGround : MonoBehaviour {

	private Script_WaterPlatform parent;

	// Use this for initialization
	void Start () {
		parent = transform.parent.GetComponent<Script_WaterPlatform>();
	}

	void OnTriggerEnter2D(Collider2D hit)
	{
		// The parent check skips a player who is already parented here.
		if (hit.tag == "Player" && hit is EdgeCollider2D && hit.transform.parent != transform.parent)
		{
			hit.transform.SetParent(transform.parent);
			hit.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, -4f);
			parent.playerIsOnPlatform = true;
		}
	}

	// sets the player back to its default parent object
	void OnTriggerExit2D(Collider2D hit)
	{
		if (hit.tag == "Player" && hit is EdgeCollider2D) {
			hit.transform.SetParent (GameObject.Find ("LevelLayout").transform);
			hit.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, -4f);
			parent.playerIsOnPlatform = false;
			// cancel movement of platform
			if (parent.platformActivated) {
				parent.platformActivated = false;
			}
		}
	}
}
