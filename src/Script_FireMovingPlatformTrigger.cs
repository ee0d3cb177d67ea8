/*
 * A trigger on a fire-driven platform that starts it when a grounded player in fireMode stands
 * inside, carries the player along, and sends the platform back when the player leaves. Enter
 * records the player's collider, and Update retries activation each frame until the conditions
 * hold. Stay parents the player to the platform; Exit undoes that, resets the platform and re-arms
 * activation.
 */
using UnityEngine;

public class Script_FireMovingPlatformTrigger : MonoBehaviour
{

    // private variables
    private Script_PlayerController playerController;
    private Script_FireMovingPlatform platform;
    private bool isMoving;
    private bool isInCollider;
    private ParticleSystem fireParticle;

    private Collider2D objectEntered;

    // Use this for initialization
    void Start()
    {
        platform = transform.GetComponentInParent<Script_FireMovingPlatform>();
        playerController = GameObject.Find("Player").GetComponent<Script_PlayerController>();
        isMoving = false;
        isInCollider = false;
        objectEntered = null;
		fireParticle = GetComponentInChildren<ParticleSystem> ();
    }

    private void activatePlatform(Collider2D hit)
    {
        // isMoving allows one activation per visit; only OnTriggerExit2D clears it.
        if (hit.tag == "Player" && playerController.grounded == true && hit is EdgeCollider2D && !isMoving && playerController.currentMode == "fireMode")
        {
            isMoving = true;
            platform.activatePlatform();

			if (!fireParticle.isPlaying) {
				// Simulate(0, true, true) restarts the particle system, children included, before
				// it plays.
				fireParticle.Simulate (0, true, true);
				fireParticle.Play (true);
			}
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isInCollider && !isMoving)
        {
            // A player who enters while airborne or in another mode still activates the platform
            // later, once they land or switch to fireMode.
            activatePlatform(objectEntered);
        }
    }

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            isInCollider = true;
            activatePlatform(hit);
            objectEntered = hit;
        }
    }
    
    void OnTriggerStay2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D && hit.transform.parent != transform.parent)
        {
            hit.transform.SetParent(transform.parent);
            // SetParent keeps the world position by default, and z is then forced to -4.
            hit.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, -4f);
            GameObject.Find("Main Camera").GetComponent<Script_Camera>().isOnMovingPlatform = true;
        }
    }

    void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D) {
            isInCollider = false;
            objectEntered = null;
            hit.transform.SetParent (GameObject.Find ("LevelLayout").transform);
			hit.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, -4f);
            GameObject.Find("Main Camera").GetComponent<Script_Camera>().isOnMovingPlatform = false;
            platform.resetPlatformPosition();
            isMoving = false;
        }
    }

}
