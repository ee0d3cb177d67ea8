using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the main camera; its static calls shake the camera or change its size over time.
/// Script_Camera adds shakeOffset to the position it follows.
/// </summary>
public class Script_CameraFunctions : MonoBehaviour
{
	public static Script_CameraFunctions Instance;

	public Vector3 shakeOffset;

	private Camera mainCamera;
	private Coroutine shakeCoroutine;
	private Coroutine sizeCoroutine;

	// Time a size change takes
	private const float sizeChangeDuration = 0.5f;

	void Awake()
	{
		Instance = this;
		mainCamera = GetComponent<Camera>();
		shakeOffset = Vector3.zero;
	}

	// Shakes the main camera by up to magnitude units for duration seconds
	public static void Shake(float duration, float magnitude)
	{
		if (Instance == null)
			return;

		if (Instance.shakeCoroutine != null)
			Instance.StopCoroutine(Instance.shakeCoroutine);
		Instance.shakeCoroutine = Instance.StartCoroutine(Instance.shake(duration, magnitude));
	}

	// Moves the main camera's orthographic size to size
	public static void ChangeCameraSize(float size)
	{
		if (Instance == null)
			return;

		if (Instance.sizeCoroutine != null)
			Instance.StopCoroutine(Instance.sizeCoroutine);
		Instance.sizeCoroutine = Instance.StartCoroutine(Instance.changeSize(size));
	}

	IEnumerator shake(float duration, float magnitude)
	{
		float elapsed = 0f;
		while (elapsed < duration)
		{
			shakeOffset = new Vector3(Random.Range(-1f, 1f) * magnitude, Random.Range(-1f, 1f) * magnitude, 0f);
			yield return null;
			elapsed += Time.deltaTime;
		}
		shakeOffset = Vector3.zero;
		shakeCoroutine = null;
	}

	IEnumerator changeSize(float size)
	{
		float startSize = mainCamera.orthographicSize;
		float elapsed = 0f;
		while (elapsed < sizeChangeDuration)
		{
			yield return null;
			elapsed += Time.deltaTime;
			mainCamera.orthographicSize = Mathf.Lerp(startSize, size, elapsed / sizeChangeDuration);
		}
		sizeCoroutine = null;
	}
}
