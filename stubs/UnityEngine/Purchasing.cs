// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in with no store behind it.
// Initialize reports the builder's products with a plain local price on a later frame; every
// purchase is declined (OnPurchaseFailed). Only a test's own call to StandInStore.Approve lets one
// purchase through to ProcessPurchase. RestoreTransactions restores nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal Product[] m_All;
		public Product[] all { get { return m_All; } }
		public Product WithID(string id) { return m_All.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}
	public interface IStoreConfiguration { }
	public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode;
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
		class GooglePlay : IGooglePlayConfiguration { public void SetPublicKey(string key) { } }
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)new GooglePlay(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.m_Products);
			StandInStore.Current = store;
			StandIn.Schedule(StandIn.DeltaTime, () => listener.OnInitialized(store, store));
		}
	}

	/// <summary>The billing stand-in's store. Not part of Unity IAP.</summary>
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public static StandInStore Current { get; internal set; }
		public const string Price = "¥120";
		readonly IStoreListener m_Listener;
		readonly ProductCollection m_Products = new ProductCollection();
		int m_Approvals;
		int m_Transactions;
		public readonly List<string> Confirmed = new List<string>();

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			m_Listener = listener;
			m_Products.m_All = definitions.Select(d => new Product
			{
				definition = d,
				availableToPurchase = true,
				metadata = new ProductMetadata { localizedPriceString = Price, localizedPrice = 120m, isoCurrencyCode = "JPY", localizedTitle = d.id, localizedDescription = d.id },
			}).ToArray();
		}

		/// <summary>A test's own call: lets the next purchase through instead of declining it.</summary>
		public void Approve() { m_Approvals++; }

		/// <summary>A test's own call: the store delivers a purchase of id that nothing started (one left from an earlier run).</summary>
		public void DeliverUnfinished(string id) { Deliver(m_Products.WithID(id)); }

		public ProductCollection products { get { return m_Products; } }

		public void InitiatePurchase(Product product, string payload)
		{
			if (m_Approvals > 0) { m_Approvals--; StandIn.Schedule(StandIn.DeltaTime, () => Deliver(product)); }
			else StandIn.Schedule(StandIn.DeltaTime, () => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		void Deliver(Product product)
		{
			m_Transactions++;
			product.transactionID = "standin-" + m_Transactions;
			product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
			m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		public void ConfirmPendingPurchase(Product product) { if (product != null) Confirmed.Add(product.transactionID); }
		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
		public void RestoreTransactions(Action<bool> callback) { StandIn.Schedule(StandIn.DeltaTime, () => callback(true)); }
		public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
	}
}

// The game imports this namespace without using a member of it.
namespace UnityEngine.Purchasing.Security { internal static class Imported { } }
