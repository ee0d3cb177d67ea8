/*
 * Sits on a trigger child and, once activatePlatform is called, moves its parent to targetPosition
 * at Speed units per second and leaves it there. While the player's edge collider is inside, the
 * player is parented to the moving object and the camera locks its x. Leaving reparents the player
 * to LevelLayout and unlocks the camera.
 */
using UnityEngine;

public class Script_MovingPlatform : MonoBehaviour
{

	// Public variables
	public Vector3 targetPosition;
	public float Speed;
	public bool platformActivated;
	private Script_Camera cameraController;

	// Use this for initialization
	void Start ()
	{
		platformActivated = false;
		cameraController = GameObject.Find ("Main Camera").GetComponent<Script_Camera> ();
	}

	void FixedUpdate ()
	{
		if (platformActivated)
		{
			movePlatform();
		}
	}

	// Moves the platform
	private void movePlatform()
	{
		if (transform.parent.transform.position != targetPosition)
		{
			transform.parent.transform.position = Vector3.MoveTowards(transform.parent.transform.position, targetPosition, Speed * Time.deltaTime);
		}
		else
		{
			return;
		}
	}

	public void activatePlatform()
	{
		platformActivated = true;
	}

	void OnTriggerStay2D(Collider2D hit)
	{
		// The parent check makes the reparenting and camera calls happen once per visit rather
		// than every physics step.
		if (hit.tag == "Player" && hit is EdgeCollider2D && hit.transform.parent != transform.parent)
		{
			hit.transform.SetParent(transform.parent);
			hit.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, -4f);
            cameraController.isOnMovingPlatform = true;
            cameraController.enableXLocked(transform.position.x);
		}
	}

	void OnTriggerExit2D(Collider2D hit)
	{
		if (hit.tag == "Player" && hit is EdgeCollider2D) {
			hit.transform.SetParent (GameObject.Find ("LevelLayout").transform);
			hit.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, -4f);
			cameraController.isOnMovingPlatform = false;
			cameraController.disableXLocked();
		}
	}
}
