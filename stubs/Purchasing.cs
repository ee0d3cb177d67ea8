// Stand-in for the in-app purchase package (UnityEngine.Purchasing): a store that answers unpaid.
// A purchase fails (PaymentDeclined) and a restore reports false, unless a test sets
// UnityPurchasing.testStorePays. Only the members the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }

	public enum PurchaseProcessingResult { Complete, Pending }

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; private set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> all = new List<Product>();

		internal void Add(Product product) { all.Add(product); }

		// null for an id the store does not sell
		public Product WithID(string id)
		{
			foreach (Product product in all)
				if (product.definition.id == id)
					return product;
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Test switch: false (the default) makes every purchase and restore fail
		public static bool testStorePays = false;

		// Initialization always succeeds, at once
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener);
			foreach (ProductDefinition definition in builder.products)
				store.products.Add(new Product(definition));
			listener.OnInitialized(store, store);
		}
	}

	// The controller and its Apple extension; it answers at once
	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener listener;

		public ProductCollection products { get; } = new ProductCollection();

		public StandInStore(IStoreListener listener) { this.listener = listener; }

		public void InitiatePurchase(Product product)
		{
			if (UnityPurchasing.testStorePays)
			{
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		// Nothing was bought from this store before, so a paying restore brings back no product
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(UnityPurchasing.testStorePays);
		}
	}
}
