using UnityEngine;

/// <summary>
/// Main camera of a level: follows the player smoothly, at once while the player rides a moving
/// platform or after a reset, and adds the shake of Script_CameraFunctions.
/// </summary>
public class Script_Camera : MonoBehaviour
{
	// The orthographic size the level starts with, restored after a fall
	public float startingSize;
	public bool isOnMovingPlatform;
	public float followSpeed = 5f;

	private GameObject player;
	private Script_CameraFunctions cameraFunctions;
	private Vector3 followPosition;
	private bool isXLocked;
	private float lockedX;
	private bool resetPosition;

	void Awake()
	{
		startingSize = GetComponent<Camera>().orthographicSize;
		cameraFunctions = GetComponent<Script_CameraFunctions>();
	}

	void Start()
	{
		player = GameObject.Find("Player");
		followPosition = transform.position;
		isOnMovingPlatform = false;
		isXLocked = false;

		// Start on the player
		resetPosition = true;
	}

	void LateUpdate()
	{
		Vector3 target = new Vector3(player.transform.position.x, player.transform.position.y, followPosition.z);
		if (isXLocked)
		{
			target.x = lockedX;
		}

		// While riding or after a reset the camera keeps up at once
		if (resetPosition || isOnMovingPlatform)
		{
			followPosition = target;
			resetPosition = false;
		}
		else
		{
			followPosition = Vector3.Lerp(followPosition, target, followSpeed * Time.deltaTime);
		}

		if (cameraFunctions != null)
		{
			transform.position = followPosition + cameraFunctions.shakeOffset;
		}
		else
		{
			transform.position = followPosition;
		}
	}

	// Holds the camera's x at the given x (the platform the player rides)
	public void enableXLocked(float x)
	{
		isXLocked = true;
		lockedX = x;
	}

	public void disableXLocked()
	{
		isXLocked = false;
	}

	// Back on the player at once on the next frame
	public void enableResetPosition()
	{
		resetPosition = true;
	}
}
