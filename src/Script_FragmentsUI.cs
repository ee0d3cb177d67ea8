using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fragment count on "FragmentsUI", shown as "n / 3" in its Text.
/// </summary>
public class Script_FragmentsUI : MonoBehaviour
{
	private Text fragmentsText;
	private int fragments;

	void Awake()
	{
		fragmentsText = GetComponentInChildren<Text>();
		fragments = 0;
		showFragments();
	}

	// A fragment has arrived
	public void updateFragmentUI()
	{
		fragments++;
		showFragments();
	}

	public int getFragments()
	{
		return fragments;
	}

	private void showFragments()
	{
		fragmentsText.text = fragments + " / 3";
	}
}
