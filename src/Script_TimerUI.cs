using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level timer on "Text_Timer": counts scaled time while running (a pause stops it) and shows it
/// as mm:ss.
/// </summary>
public class Script_TimerUI : MonoBehaviour
{
	private Text timerText;
	private float time;
	private bool isRunning;

	void Awake()
	{
		timerText = GetComponent<Text>();
		time = 0f;
		isRunning = false;
		showTime();
	}

	void Update()
	{
		if (isRunning)
		{
			time += Time.deltaTime;
			showTime();
		}
	}

	public void startTimer()
	{
		isRunning = true;
	}

	public void stopTimer()
	{
		isRunning = false;
	}

	// Seconds counted so far
	public float getTime()
	{
		return time;
	}

	// Back to 0 and counting again (a continue goes on playing from there)
	public void resetTimer()
	{
		time = 0f;
		isRunning = true;
		showTime();
	}

	private void showTime()
	{
		int seconds = (int)(time % 60);
		int minutes = (int)(time / 60);
		timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
	}
}
