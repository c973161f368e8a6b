// Stand-in for Unity IAP (UnityEngine.Purchasing, the API before v4): billing is not rebuilt. The store initializes
// on a following frame with every product the builder names, at its price in the store's catalogue, and answers every purchase
// unpaid (OnPurchaseFailed with PaymentDeclined, on a following frame). Only a test's own call to
// StandInStore.PayNextPurchase makes the next purchase pay (ProcessPurchase with a transaction id).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	/// <summary>The stand-in store never fails to initialize, so it names no reason.</summary>
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
			storeSpecificId = id;
		}

		public string id { get; }
		public string storeSpecificId { get; }
	}

	public class ProductMetadata
	{
		internal ProductMetadata(string title, decimal price)
		{
			localizedTitle = title;
			localizedPrice = price;
		}

		public string localizedTitle { get; }
		public decimal localizedPrice { get; }
		public string isoCurrencyCode => "USD";
	}

	public class Product
	{
		/// <summary>The store's side of the catalogue: the games' products with their prices in USD.</summary>
		static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>
		{
			["zalrarel.citygangs.removeads"] = 2.99m,
			["crowd.skin.gold"] = 0.99m,
			["mergeship.purchases.gems1"] = 0.99m,
			["mergeship.purchases.gems2"] = 4.99m,
			["zalrarel.mergeship.purchases.vip"] = 7.99m,
			["zalrarel.mergeship.purchases.adsremove"] = 2.99m
		};

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			prices.TryGetValue(definition.id, out decimal price);
			metadata = new ProductMetadata(definition.id, price);
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase => true;
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> products = new List<Product>();

		internal ProductCollection() { }

		public Product[] all => products.ToArray();

		public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);

		internal void Add(ProductDefinition definition)
		{
			if (WithID(definition.id) == null) products.Add(new Product(definition));
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void InitiatePurchase(string productId, string payload);
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface ISamsungAppsExtensions { }

	public interface IMoolahExtension { }

	public interface IMicrosoftExtensions { }

	public interface IUnityChannelExtensions { }

	public interface ITransactionHistoryExtensions { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStoreController(listener);
			foreach (ProductDefinition definition in builder.products) store.products.Add(definition);
			ServiceLoop.Later(() => listener.OnInitialized(store, store));
		}
	}

	/// <summary>The test switch of the stand-in store.</summary>
	public static class StandInStore
	{
		static ServiceLoop paidOn;

		/// <summary>For tests only: the next purchase pays (ProcessPurchase with a transaction id) instead of failing.
		/// The switch holds until that purchase or Engine.Reset; nothing else sets it.</summary>
		public static void PayNextPurchase()
		{
			paidOn = ServiceLoop.Current;
		}

		internal static bool TakePayment()
		{
			bool paid = paidOn != null;
			paidOn = null;
			return paid;
		}
	}

	/// <summary>The store: it lists the products and answers every purchase unpaid, unless a test paid.</summary>
	internal sealed class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions, ISamsungAppsExtensions,
		IMoolahExtension, IMicrosoftExtensions, IUnityChannelExtensions, ITransactionHistoryExtensions
	{
		static int transactions;
		readonly IStoreListener listener;

		internal StandInStoreController(IStoreListener listener)
		{
			this.listener = listener;
		}

		public ProductCollection products { get; } = new ProductCollection();

		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null || products.WithID(product.definition.id) != product)
			{
				Debug.LogError("Purchasing: no such product in the store");
				return;
			}
			if (StandInStore.TakePayment())
			{
				product.transactionID = "stand-in-transaction-" + ++transactions;
				ServiceLoop.Later(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
			}
			else
				ServiceLoop.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		public void InitiatePurchase(string productId, string payload) => InitiatePurchase(products.WithID(productId), payload);

		public void InitiatePurchase(Product product) => InitiatePurchase(product, "");

		public void InitiatePurchase(string productId) => InitiatePurchase(productId, "");

		public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			foreach (ProductDefinition definition in products) this.products.Add(definition);
			ServiceLoop.Later(() => successCallback?.Invoke());
		}

		public void ConfirmPendingPurchase(Product product) { }

		public T GetExtension<T>() => this is T extension ? extension : default;

		/// <summary>Nothing was bought before, so there is nothing to restore.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			ServiceLoop.Later(() => callback?.Invoke(true));
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}
