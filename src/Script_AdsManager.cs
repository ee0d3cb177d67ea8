using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads for the level's ad panel. Kept across scenes, one only. Online and watched to the
/// end, an ad pays 3 coins.
/// </summary>
public class Script_AdsManager : MonoBehaviour
{
	public static Script_AdsManager Instance;

	// The ad service's id of this game, and the placement of the rewarded video
	public string gameId;
	private const string rewardedPlacementId = "rewardedVideo";

	void Awake()
	{
		// A copy that wakes in a later scene removes itself
		if (Instance != null && Instance != this)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		Advertisement.Initialize(gameId, false);
	}

	// Called by the level's watch ad button
	public void requestAd()
	{
		if (!Script_CheckInternet.beginCheck())
		{
			Script_LevelManager.Instance.showAdsError();
			return;
		}

		if (Advertisement.IsReady(rewardedPlacementId))
		{
			ShowOptions options = new ShowOptions { resultCallback = handleShowResult };
			Advertisement.Show(rewardedPlacementId, options);
		}
		else
		{
			Script_LevelManager.Instance.showAdsError();
		}
	}

	private void handleShowResult(ShowResult result)
	{
		// Only an ad watched to the end pays
		if (result == ShowResult.Finished)
		{
			int coins = PlayerPrefs.GetInt("coinAmount", 0);
			coins += 3;
			PlayerPrefs.SetInt("coinAmount", coins);

			Script_LevelManager.Instance.showAdsDone();
		}
		else
		{
			Script_LevelManager.Instance.showAdsError();
		}
	}
}
