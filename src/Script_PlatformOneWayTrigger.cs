/*
 * Lets the player jump up through a one-way platform by clearing isAbovePlatform while rising
 * through it and restoring it on exit.
 */
using UnityEngine;

public class Script_PlatformOneWayTrigger : MonoBehaviour {
    private bool isTouched;
	// Use this for initialization
	void Start () {
        isTouched = false;
	}
	
    void OnTriggerEnter2D(Collider2D hit)
    {
        if(hit.name == "Player")
        {
			if (hit.GetComponent<Rigidbody2D> ().velocity.y > 5 && hit is EdgeCollider2D)
            {
				// Compares bottom edges: the player's bottom must lie below this trigger's bottom,
				// so the entry came from beneath.
				if (hit.transform.position.y - hit.bounds.extents.y < transform.position.y - GetComponent<BoxCollider2D> ().bounds.extents.y)
                {
                    isTouched = true;
					hit.GetComponent<Script_PlayerController> ().isAbovePlatform = false;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D hit)
	{
		// Only an exit that follows a from-below entry restores the flag.
		if (hit.tag == "Player" && isTouched && hit is EdgeCollider2D) {
            isTouched = false;
            hit.GetComponent<Script_PlayerController>().isAbovePlatform = true;
        }
        
	}
}
