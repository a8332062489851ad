// Stand-in for the purchasing SDK: the default catalog is read from
// Resources/IAPProductCatalog.json, and the store answers unpaid. Only a test's own call marks a
// product paid; then a purchase or a restore delivers it through ProcessPurchase. No store is
// reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum ProductType { Consumable, NonConsumable, Subscription }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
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

	public class ProductDefinition
	{
		public string id;
		public ProductType type;
	}

	public class Product
	{
		public ProductDefinition definition;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new();
	}

	public class ProductCatalog
	{
		public List<ProductDefinition> products = new();

		public static ProductCatalog LoadDefaultCatalog() => JsonSerializer.Deserialize<ProductCatalog>(
			File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json")), new JsonSerializerOptions { IncludeFields = true });
	}

	public static class IAPConfigurationHelper
	{
		public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog) => builder.products.AddRange(catalog.products);
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// The ids of the products paid for; the store answers unpaid, and only a test adds one.
		/// </summary>
		public static readonly HashSet<string> paid = new();

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = builder.products.ConvertAll(d => new Product { definition = d }) };
			// OnInitialized is called at once, inside Initialize, unlike Unity, which answers
			// later.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			internal List<Product> products;

			/// <summary>
			/// The value ProcessPurchase returns is dropped, so Pending changes nothing here,
			/// unlike Unity, which keeps a pending purchase and delivers it again.
			/// </summary>
			public void InitiatePurchase(string productId)
			{
				var product = products.Find(p => p.definition.id == productId);
				if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				else if (paid.Contains(productId)) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			/// <summary>
			/// Every extension asked for, the Apple one included, is this same store on any
			/// platform.
			/// </summary>
			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

			/// <summary>
			/// Delivers each paid product again.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				foreach (var product in products.FindAll(p => paid.Contains(p.definition.id)))
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				// The callback always gets true here.
				callback(true);
			}
		}
	}
}
