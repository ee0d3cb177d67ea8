/*
 * Calls the level manager's winGame when the player's edge collider enters this door's trigger.
 * The manager is found through the ScriptContainer object at Start.
 */
using UnityEngine;

public class Script_Door : MonoBehaviour {

    private Script_LevelManager levelManager;

	// Use this for initialization
	void Start () {
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
	}

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            levelManager.winGame();
            
        }
    }
}
