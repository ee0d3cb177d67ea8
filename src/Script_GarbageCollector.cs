/*
 * Destroys any object tagged Rubbish that enters this trigger.
 */
using UnityEngine;

public class Script_GarbageCollector : MonoBehaviour {
	
	private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Rubbish")
        {
            Destroy(hit.gameObject);
        }
    }
}
