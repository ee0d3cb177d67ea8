using UnityEngine;

/// <summary>
/// Hides a gallery button's picture until the character named by this object is unlocked.
/// </summary>
public class Script_CollectionsCharacter : MonoBehaviour {

	private GameObject image;

	void Start () {

		// Gets the Image child object
		image = transform.Find ("Image").gameObject;

		// Check if the character is locked and if so, hide the picture
		if (PlayerPrefs.GetInt (gameObject.name + "Unlocked", 0) != 1) {
			image.SetActive (false);
		}

	}


}
