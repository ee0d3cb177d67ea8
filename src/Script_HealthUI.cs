using UnityEngine;

/// <summary>
/// Player health on "Health": each child is one heart, shown while its point is left. At 0 the
/// level asks the player to continue.
/// </summary>
public class Script_HealthUI : MonoBehaviour
{
	public int healthPoint;
	public int maxHealthPoint = 3;

	private Script_LevelManager levelManager;

	void Awake()
	{
		healthPoint = maxHealthPoint;
	}

	void Start()
	{
		levelManager = GameObject.Find("ScriptContainer").GetComponent<Script_LevelManager>();
		showHealth();
	}

	// Takes one point; the last one opens the continue panel
	public void deductHP()
	{
		if (healthPoint <= 0)
			return;

		healthPoint--;
		showHealth();

		if (healthPoint == 0)
		{
			levelManager.askPlayerContinue();
		}
	}

	public void resetHP()
	{
		healthPoint = maxHealthPoint;
		showHealth();
	}

	private void showHealth()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i < healthPoint);
		}
	}
}
