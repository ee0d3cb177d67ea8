/*
 * Registers three consumable gold packs and one non-consumable ad removal with Unity IAP, then
 * buys or restores through the controller and extensions it gets back in OnInitialized. Until that
 * callback has run, buys and restores report failure at once and never reach the store.
 * ProcessPurchase writes each granted product to PlayerPrefs before reporting success. Results go
 * to a Script_MainMenu in the current scene if there is one, and otherwise, for purchases only, to
 * a Script_LevelManager. A copy woken in a later scene destroys itself, so Instance stays the
 * first one and store callbacks keep one target.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through the store: 10, 25 or 40 golds, remove ads, and restoring purchases.
/// Kept across scenes, one only; results go to the scene's Script_MainMenu or Script_LevelManager.
/// </summary>
public class Script_IAPManager : MonoBehaviour, IStoreListener
{
	public static Script_IAPManager Instance;

	// Store product ids
	public const string product10Golds = "10golds";
	public const string product25Golds = "25golds";
	public const string product40Golds = "40golds";
	public const string productRemoveAds = "removeads";

	private IStoreController storeController;
	private IExtensionProvider storeExtensionProvider;

	void Awake()
	{
		// A copy that wakes in a later scene removes itself
		if (Instance != null && Instance != this)
		{
			// Unity defers Destroy to the end of the frame, so the copy is deactivated first to
			// keep it out of the calls left in this frame.
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
		Instance = this;
		// Store callbacks can arrive after a scene change, so this object must outlive scene loads
		// to receive them.
		DontDestroyOnLoad(gameObject);
	}

	// The store answers through OnInitialized
	void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(product10Golds, ProductType.Consumable);
		builder.AddProduct(product25Golds, ProductType.Consumable);
		builder.AddProduct(product40Golds, ProductType.Consumable);
		builder.AddProduct(productRemoveAds, ProductType.NonConsumable);
		// Initialization is asynchronous. If it fails, OnInitializeFailed only logs and nothing
		// calls Initialize again, so the controller stays null and every buy reports "Store not
		// initialized".
		UnityPurchasing.Initialize(this, builder);
	}

	public void Buy10Golds()
	{
		buyProductID(product10Golds);
	}

	public void Buy25Golds()
	{
		buyProductID(product25Golds);
	}

	public void Buy40Golds()
	{
		buyProductID(product40Golds);
	}

	public void BuyRemoveAds()
	{
		buyProductID(productRemoveAds);
	}

	private void buyProductID(string productId)
	{
		if (storeController == null)
		{
			transactionFailed("Store not initialized");
			return;
		}

		Product product = storeController.products.WithID(productId);
		// WithID gives null for an id that is not in the catalog, and availableToPurchase is false
		// when the store did not approve the product. Either case is reported as a failure without
		// contacting the store.
		if (product != null && product.availableToPurchase)
		{
			// The store answers through ProcessPurchase or OnPurchaseFailed
			storeController.InitiatePurchase(product);
		}
		else
		{
			transactionFailed("Product not available: " + productId);
		}
	}

	public void RestorePurchases()
	{
		if (storeExtensionProvider == null)
		{
			restorationFailed("Store not initialized");
			return;
		}

		// Products the store restores come through ProcessPurchase before the result
		storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) => {
			// A true result is reported as complete whether or not anything was restored. A
			// restored removeads has already set its PlayerPrefs flag through ProcessPurchase.
			if (result)
			{
				restorationComplete();
			}
			else
			{
				restorationFailed("Restore refused by the store");
			}
		});
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP initialization failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string productId = args.purchasedProduct.definition.id;
		// A repeated or restored removeads writes the same value again, so it changes nothing.
		if (productId == productRemoveAds)
		{
			// 1 means no more ad offers
			PlayerPrefs.SetInt("AdvertisementAllowed", 1);
		}
		else
		{
			// Coins add to the saved total, for example 15 saved plus a 25golds purchase stores
			// 40. An unknown id saves the total unchanged but is still reported as complete.
			int coins = PlayerPrefs.GetInt("coinAmount", 0);
			if (productId == product10Golds)
				coins += 10;
			else if (productId == product25Golds)
				coins += 25;
			else if (productId == product40Golds)
				coins += 40;
			PlayerPrefs.SetInt("coinAmount", coins);
		}

		transactionComplete();
		// Complete tells the store that the grant is finished, so it does not deliver this
		// transaction through ProcessPurchase again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		transactionFailed(failureReason.ToString());
	}

	// Results go to the scene's main menu, or else to its level
	private void transactionComplete()
	{
		// The target is looked up on every call, so it follows whichever scene is loaded when the
		// store answers.
		Script_MainMenu mainMenu = FindObjectOfType<Script_MainMenu>();
		if (mainMenu != null)
		{
			mainMenu.transactionComplete();
			// The coin label shows the new amount
			GameObject.Find("Coin").GetComponent<Script_MainMenuCoin>().changeText();
			return;
		}

		Script_LevelManager levelManager = FindObjectOfType<Script_LevelManager>();
		if (levelManager != null)
			levelManager.transactionComplete();
	}

	private void transactionFailed(string reason)
	{
		Script_MainMenu mainMenu = FindObjectOfType<Script_MainMenu>();
		if (mainMenu != null)
		{
			mainMenu.transactionFailed(reason);
			return;
		}

		Script_LevelManager levelManager = FindObjectOfType<Script_LevelManager>();
		if (levelManager != null)
			levelManager.transactionFailed(reason);
	}

	/// <summary>
	/// Restore results are sent only to a main menu; in a level scene they are dropped.
	/// </summary>
	private void restorationComplete()
	{
		Script_MainMenu mainMenu = FindObjectOfType<Script_MainMenu>();
		if (mainMenu != null)
			mainMenu.restorationComplete();
	}

	private void restorationFailed(string reason)
	{
		Script_MainMenu mainMenu = FindObjectOfType<Script_MainMenu>();
		if (mainMenu != null)
			mainMenu.restorationFailed(reason);
	}
}
