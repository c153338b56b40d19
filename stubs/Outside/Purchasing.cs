// Stands in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that answers unpaid. Initialize answers OnInitialized with the
// configured products; a purchase answers OnPurchaseFailed(PaymentDeclined), unless a test has set UnityPurchasing.StandInAnswersPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Initialize hands the listener a StandInStore over a copy of the products, as controller and
	/// extension provider both; it and each purchase answer before the call returns, where Unity
	/// IAP answers later.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);

		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product, string payload);

		void InitiatePurchase(string productId, string payload);

		void InitiatePurchase(Product product);

		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IPurchasingModule
	{
	}

	public class Product
	{
		internal readonly string id;
		internal readonly ProductType type;

		internal Product(string id, ProductType type, bool available)
		{
			this.id = id;
			this.type = type;
			availableToPurchase = available;
		}

		public bool availableToPurchase { get; private set; }

		public string transactionID { get; internal set; }

		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;

		internal ProductCollection(List<Product> all) { this.all = all; }

		public Product WithID(string id) { return all.Find(p => p.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		ConfigurationBuilder()
		{
		}

		/// <summary>
		/// The modules are ignored here; in Unity IAP the module chooses the store.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (products.Exists(p => p.id == id)) return this;
			products.Add(new Product(id, type, true));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Stand-in only, for tests: when true, a purchase is answered paid (ProcessPurchase with a receipt) instead of declined. Nothing else sets it.</summary>
		public static bool StandInAnswersPaid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			// Every product is available here, unlike Unity IAP, where the store decides.
			var store = new StandInStore(listener, builder.products.ConvertAll(p => new Product(p.id, p.type, true)));
			listener.OnInitialized(store, store);
		}
	}

	sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		static int transactions;
		readonly IStoreListener listener;
		readonly ProductCollection collection;

		public StandInStore(IStoreListener listener, List<Product> products)
		{
			this.listener = listener;
			collection = new ProductCollection(products);
		}

		public ProductCollection products { get { return collection; } }

		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null || !product.availableToPurchase || collection.WithID(product.id) != product)
			{
				Debug.Log("UnityPurchasing: product unavailable " + (product == null ? "null" : product.id));
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!UnityPurchasing.StandInAnswersPaid)
			{
				Debug.Log("UnityPurchasing: purchase of " + product.id + " declined");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = "standin-" + (++transactions);
			product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.id + "\"}";
			Debug.Log("UnityPurchasing: purchase of " + product.id + " answered paid (stand-in switch)");
			// The returned result is ignored: Pending leaves nothing pending here, unlike Unity
			// IAP.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void InitiatePurchase(string productId, string payload)
		{
			InitiatePurchase(collection.WithID(productId) ?? new Product(productId, ProductType.Consumable, false), payload);
		}

		public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }

		public void InitiatePurchase(string productId) { InitiatePurchase(productId, ""); }

		public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

		// nothing was ever paid, so there is nothing to restore
		public void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("UnityPurchasing: RestoreTransactions, nothing to restore");
			callback?.Invoke(true);
		}
	}
}
