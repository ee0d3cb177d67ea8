/*
 * Once platformActivated is set, either directly or through activatePlatform, the platform moves
 * toward targetPosition at moveSpeed units per second and enables its edge collider when it
 * arrives. While the player's edge collider is in its trigger, the player is parented to the
 * platform so it rides along. On exit, the player is reparented under LevelLayout.
 */
using UnityEngine;

public class Script_Level4PuzzleFireMovingPlatform : MonoBehaviour {

    public Vector3 targetPosition;
    public float moveSpeed;
    public bool platformActivated;
    private bool reachedTargetPosition;

    void Start () {
        platformActivated = false;
        reachedTargetPosition = false;
    }
	
	void FixedUpdate () {
        if (platformActivated && !reachedTargetPosition) 
        {
            movePlatform();
        }
	}

    //Move platform towards the vector
    private void movePlatform()
    {
        if (transform.position != targetPosition)
        {
            // MoveTowards never overshoots, so the position eventually equals targetPosition
            // exactly and the else branch runs once.
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
        }
        else
        {
            GetComponent<EdgeCollider2D>().enabled = true;
            reachedTargetPosition = true;
        }
    }

    //Activated by other script
    public void activatePlatform()
    {
        platformActivated = true;
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            hit.transform.SetParent(transform);
        }
    }

    private void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            hit.transform.SetParent(GameObject.Find("LevelLayout").transform);
        }
    }
}
