// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reachable, so initialisation fails
// unless a test opens the FakeStore with its prices; a purchase pays only after FakeStore.PayNext().
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { ProductUnavailable, UserCancelled }
	public enum PurchaseProcessingResult { Complete }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(System.Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> list = new List<Product>();
		public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// Any modules passed are ignored here, while in Unity IAP they decide which store is used.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The product type is dropped, so every product behaves alike in this stub.
			products.Add(new ProductDefinition { id = id });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// The listener is called back before this returns, while Unity IAP reports initialisation
		/// asynchronously.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			FakeStore.Initialize(listener, builder);
		}
	}

	// Test hooks: Open makes the store reachable with these product prices; PayNext lets the next
	// purchase pay; Close makes it unreachable again.
	public static class FakeStore
	{
		static Dictionary<string, string> prices;
		static int paid;

		public static void Open(Dictionary<string, string> productIdToPrice) { prices = productIdToPrice; }
		public static void PayNext() { paid++; }
		public static void Close() { prices = null; paid = 0; }

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(string productId)
			{
				var p = products.WithID(productId);
				if (p == null || !p.availableToPurchase)
					listener.OnPurchaseFailed(p, PurchaseFailureReason.ProductUnavailable);
				else if (paid > 0) { paid--; listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p }); }
				else listener.OnPurchaseFailed(p, PurchaseFailureReason.UserCancelled);
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

			/// <summary>
			/// This reports success at once and restores nothing, where the real extension asks the
			/// store first and sends restored purchases to ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(System.Action<bool> callback) { if (callback != null) callback(true); }
		}

		internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			foreach (var d in builder.products)
			{
				string price = null;
				if (prices != null) prices.TryGetValue(d.id, out price);
				store.products.list.Add(new Product
				{
					definition = d,
					metadata = new ProductMetadata { localizedPriceString = price ?? "" },
					availableToPurchase = price != null,
				});
			}
			if (prices == null || !store.products.list.Exists(p => p.availableToPurchase))
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			else
				listener.OnInitialized(store, store);
		}
	}
}
