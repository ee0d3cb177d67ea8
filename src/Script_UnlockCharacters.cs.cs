/*
 * Marks characters as unlocked in PlayerPrefs, depending on which scene is active when the object
 * starts: the first level unlocks two characters, and the boss levels of stages 1 to 3 unlock one
 * each. A flag is written only when not already 1, and nothing here clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Script_UnlockCharacters : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if(SceneManager.GetActiveScene().name == "Scene_Stage1_Level1")
		{
			// The second character is written only inside this check, so it depends on the first
			// flag not yet being 1.
			if(PlayerPrefs.GetInt("VannessUnlocked",0) != 1)
			{
				PlayerPrefs.SetInt("VannessUnlocked", 1);
				PlayerPrefs.SetInt("XenaUnlocked", 1);
			}
		}
		else if(SceneManager.GetActiveScene().name == "Scene_Stage1_LevelBoss")
		{
			if(PlayerPrefs.GetInt("AnthonyUnlocked",0) != 1)
			{
				PlayerPrefs.SetInt("AnthonyUnlocked", 1);
			}
		}
		else if(SceneManager.GetActiveScene().name == "Scene_Stage2_LevelBoss")
		{
			if(PlayerPrefs.GetInt("CikguNoodleUnlocked",0) != 1)
			{
				PlayerPrefs.SetInt("CikguNoodleUnlocked", 1);
			}
		}
		else if(SceneManager.GetActiveScene().name == "Scene_Stage3_LevelBoss")
		{
			if(PlayerPrefs.GetInt("TigerUnlocked",0) != 1)
			{
				PlayerPrefs.SetInt("TigerUnlocked", 1);
			}
		}
	}
}
