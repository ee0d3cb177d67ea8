using UnityEngine;

/// <summary>
/// Starts a tutorial conversation the first time the player enters this trigger.
/// </summary>
public class Script_TriggerTutorial : MonoBehaviour {

    Script_Conversation conversationManager;

	void Start () {

        conversationManager = GameObject.Find("Conversation").GetComponent<Script_Conversation>();

	}

    void OnTriggerEnter2D (Collider2D hit) {

		// Check if the player is the one that touch the trigger and triggers the tutorial
		if (hit.tag == "Player" && hit is EdgeCollider2D) {

			// Call the conversation to start
			conversationManager.startConversation();

			// Check to see if the tutorial is a stone, play its audio cue
			if (transform.gameObject.name.Contains("Stone")) {
				// Objects named with "Stone" must also carry Script_ElementStone.
				GetComponent <Script_ElementStone>().playSound();
			}

			// Disable the collider to make sure it doesn't happen again
			transform.GetComponent<BoxCollider2D>().enabled = false;

		}
    }
}
