/*
 * Calls activateSpikes on each child Script_Spikes component once, the first time the player's
 * edge collider enters this trigger.
 */
using UnityEngine;

public class Script_ActivateSpikes : MonoBehaviour {

    private bool spikesActivated;

    void Start () {
        spikesActivated = false;
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D && !spikesActivated)
        {
            Script_Spikes[] spikesTransforms = GetComponentsInChildren<Script_Spikes>();
            foreach(Script_Spikes spikes in spikesTransforms)
            {
                spikes.activateSpikes();
            }

            spikesActivated = true;      
            // Destroy takes effect at the end of the frame, so spikesActivated is what stops any
            // trigger events that still arrive before then.
            Destroy(GetComponent<BoxCollider2D>());
        }
    }
}
