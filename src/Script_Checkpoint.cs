/*
 * Moves the scene's StartingPoint object to this checkpoint and plays the checkpoint text tween
 * forward when the player's edge collider enters.
 */
using UnityEngine;

public class Script_Checkpoint : MonoBehaviour {

    private TweenPosition checkpointText;
    private GameObject startingPoint;

    // Use this for initialization
    void Start () {
        checkpointText = GameObject.Find("Text_Checkpoint").GetComponent<TweenPosition>();
        startingPoint = GameObject.Find("StartingPoint");
	}
	
	private void OnTriggerEnter2D(Collider2D hit)
    {
        // Comparing positions keeps the text from replaying at the checkpoint that is already in
        // use.
        if (hit.tag == "Player" && hit is EdgeCollider2D && startingPoint.transform.position != gameObject.transform.position)
        {
            checkpointText.PlayForward();
            startingPoint.transform.position = gameObject.transform.position;
        }
    }
}
