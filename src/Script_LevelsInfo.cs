using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level selection of the open stage: each level button (named by its level id, e.g. "1" or
/// "Boss") shows its lock, and the matching entry of levelStars its stars, as the main menu holds them.
/// </summary>
public class Script_LevelsInfo : MonoBehaviour
{
	private Script_MainMenu mainMenu;

	public void initializeLevels()
	{
		if (mainMenu == null)
		{
			mainMenu = FindObjectOfType<Script_MainMenu>();
		}

		for (int i = 0; i < mainMenu.levelsPlayButton.Length; i++)
		{
			Image playButton = mainMenu.levelsPlayButton[i];
			string level = "Scene_Stage" + mainMenu.selectedStage + "_Level" + playButton.gameObject.name;

			// 1 means the level is open
			if (PlayerPrefs.GetInt(level + "Unlocked", 0) == 1)
			{
				playButton.sprite = mainMenu.unlockedButtonSprite;
			}
			else
			{
				playButton.sprite = mainMenu.lockedButtonSprite;
			}

			if (i < mainMenu.levelStars.Length)
			{
				showStars(mainMenu.levelStars[i], PlayerPrefs.GetInt(level + "TotalStars", 0));
			}
		}
	}

	// No stars hides the entry; 1 to 3 show the matching glow
	private void showStars(GameObject stars, int totalStars)
	{
		if (totalStars <= 0)
		{
			stars.SetActive(false);
			return;
		}

		stars.SetActive(true);
		Image starsImage = stars.GetComponent<Image>();
		if (totalStars == 1)
		{
			starsImage.sprite = mainMenu.star1Glow;
		}
		else if (totalStars == 2)
		{
			starsImage.sprite = mainMenu.star2Glow;
		}
		else
		{
			starsImage.sprite = mainMenu.star3Glow;
		}
	}
}
