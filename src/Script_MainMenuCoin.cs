using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin label on "Coin": shows PlayerPrefs "coinAmount".
/// </summary>
public class Script_MainMenuCoin : MonoBehaviour
{
	private Text coinText;

	void Awake()
	{
		coinText = GetComponent<Text>();
	}

	void Start()
	{
		changeText();
	}

	public void changeText()
	{
		coinText.text = PlayerPrefs.GetInt("coinAmount", 0).ToString();
	}
}
