using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a reset engine, empty PlayerPrefs, an unpaid store, the internet check
// pointed at this machine and the example's scenes.
public abstract class Harness
{
	protected Harness()
	{
		Engine.log = null;
		Engine.Reset();
		UnityPurchasing.testStorePays = false;
		Script_CheckInternet.address = "http://127.0.0.1:9/";
		LevelScene.tutorials = true;
		Scenes.RegisterAll();
	}

	protected static string Scene => SceneManager.GetActiveScene().name;
}
