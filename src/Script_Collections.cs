using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Character gallery scene: opens a profile for the pressed button, showing details only if that
/// character is unlocked.
/// </summary>
public class Script_Collections : MonoBehaviour {

	// Path variables
	public const string xmlPath = "XML/CharacterDescriptions";
	/// <summary>
	/// Trailing slash is needed because the character name is appended directly.
	/// </summary>
	public const string imagePath = "Art/UI/MainMenu/Collections/Characters/";

	// Game object references
	[SerializeField]
	private TweenAlpha faderAlpha;
	public GameObject profile;
	public TweenScale profileFrameTweenScale;
	public Text characterName;
	public Text descriptionText;
	public Image profileImage;

	// Variables
	private CharacterDescriptionContainer cdContainer;
	private Script_SFX sfxObject;

	void Start () {

		// Load character description container
		cdContainer = CharacterDescriptionContainer.Load(xmlPath);

		// Sound object for sound effects
		sfxObject = GameObject.Find("SFXObject").GetComponent<Script_SFX>();

		// Play the sound for entering the scene
		sfxObject.playSceneEnterSound();

	}
		
	public void goToMainMenu () {

		// Play close book sound
		sfxObject.playCloseBookSound();

		// Play fader and start the scene change
		StartCoroutine("sceneChange");

	}

	// Method that handles fading and changing to the main menu scene
	private IEnumerator sceneChange () {

		// Play the fader alpha
		faderAlpha.PlayReverse();

		// Wait until its complete
		yield return new WaitForSeconds(faderAlpha.duration);

		// Change to the title screen scene
		SceneManager.LoadScene("Scene_MainMenu");

	}

	// Method that opens up the profile for the character
	public void openProfile () {

		// Check to see if the character is unlocked
		if (PlayerPrefs.GetInt (EventSystem.current.currentSelectedGameObject.name + "Unlocked", 0) == 1) {

			// Play open book sound
			sfxObject.playOpenBookSound();

			// Set character name
			characterName.text = EventSystem.current.currentSelectedGameObject.name;

			// Set description character
			foreach(CharacterDescription characterDescription in cdContainer.characterDescriptions) {
				// If no entry matches, descriptionText keeps whatever the previously opened
				// profile showed.
				if (EventSystem.current.currentSelectedGameObject.name == characterDescription.Name) {
					descriptionText.text = characterDescription.Description;
					break;
				} 
			}

			// Set character image
			profileImage.sprite = Resources.Load<Sprite>(imagePath + EventSystem.current.currentSelectedGameObject.name);

			// Activate the profile
			profile.SetActive (true);

			// Play tween scale forward for the profile frame
			profileFrameTweenScale.PlayForward();

		// If character is locked
		} else {

			// Play open book sound
			sfxObject.playOpenBookSound();

			// Set character name
			characterName.text = "????";

			// Set description character
			foreach(CharacterDescription characterDescription in cdContainer.characterDescriptions) {
				// The locked message appears only when the character has an XML entry; otherwise
				// the old text stays.
				if (EventSystem.current.currentSelectedGameObject.name == characterDescription.Name) {
					descriptionText.text = "You have not unlocked this character yet!";
					break;
				} 
			}

			// Set character image
			profileImage.sprite = Resources.Load<Sprite>(imagePath + "Dr. J");

			// Activate the profile
			profile.SetActive (true);

			// Play tween scale forward for the profile frame
			profileFrameTweenScale.PlayForward();
		}
	}

	// Method that closes the profile
	public void closeProfile () {

		// Play close book sound
		sfxObject.playCloseBookSound();

		// Start close profile method
		StartCoroutine("closeProfileCoroutine");

	}

	// Method that handles profile closing animations then deactivates
	private IEnumerator closeProfileCoroutine () {

		// Play tween scale reverse for profile frame
		profileFrameTweenScale.PlayReverse();

		// Wait until its complete
		yield return new WaitForSeconds(profileFrameTweenScale.duration);

		// Deactivate the profile
		profile.SetActive (false);

	}

}
