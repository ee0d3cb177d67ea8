using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys out the power-up button and drains its fill over coolDownTime, then re-enables power-ups
/// and hides itself.
/// </summary>
public class Script_PowerUpCooldown : MonoBehaviour {

	public Script_PlayerController player;



	public bool powerUpButtonCooledDown;

	private float coolDownTime; 

	private Image coolDownImage;


	void Start () {

		player = GameObject.Find("Player").GetComponent<Script_PlayerController>();

		coolDownImage = GetComponent <Image>();

		coolDownTime = 8.0f;

	}

	void Update () {

		if (!powerUpButtonCooledDown) {

			// Reduces the grey hide filler overtime
			coolDownImage.fillAmount -= 1.0f / coolDownTime * Time.deltaTime;

			// Check if the filler is empty so the cooldown is complete
			if (GetComponent <Image>().fillAmount <= 0.0f) {

				player.togglePowerUps();

				// Deactivating stops Update, so startCooldown must be called with the object
				// active again for a new cooldown.
				gameObject.SetActive(false);

				// Reset the filler
				coolDownImage.fillAmount = 1.0f;

				powerUpButtonCooledDown = true;

			}

		}

	}

	public void startCooldown () {
	
		powerUpButtonCooledDown = false;

	}

}
