/*
 * Activates the parent water platform when switched, but only while the player stands on it and it
 * is not already activated.
 */
using UnityEngine;

public class Script_WaterPlatformWheel : MonoBehaviour {

	private Script_WaterPlatform parent;

	// Use this for initialization
	void Start () {
		parent = transform.parent.GetComponent<Script_WaterPlatform>();
	}

	public void switchActivated()
	{
		if (parent.platformActivated == false && parent.playerIsOnPlatform == true)
		{
			parent.platformActivated = true;
		}
	}
}
