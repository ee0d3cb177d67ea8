/*
 * When the player's edge collider touches the vines, the player's local position is reset to the
 * player controller's starting point. Only after that does the level manager's playerFell run,
 * followed by deductHP.
 */
using UnityEngine;

public class Script_Level5Vines : MonoBehaviour {
    
    private Script_LevelManager levelManager;

    // Use this for initialization
    void Start () {
        levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
        
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            levelManager.player.transform.localPosition = levelManager.playerController.startingPoint.transform.localPosition;
            levelManager.playerFell();
            levelManager.deductHP();

        }
    }
}
