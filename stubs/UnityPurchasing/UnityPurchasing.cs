// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in with no store behind it.
// Initialising lists the products the builder was given; every purchase answers unpaid
// (OnPurchaseFailed, PaymentDeclined) on a following frame. Only a test's own call to
// StandardPurchasingModule.TestAnswerPaid makes the next purchase answer paid.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum AppStore { NotSpecified, XiaomiMiPay }
	public enum FakeStoreUIMode { Default, StandardUser }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined }
	public enum PurchaseProcessingResult { Complete, Pending }

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = "";
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		/// <summary>
		/// Every product is purchasable and its price string stays empty; in Unity IAP, both come
		/// from the store's answer at initialisation.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }
		public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
	}

	// The receipt's outer form; no receipt here is ever valid.
	[Serializable]
	public class UnifiedReceipt
	{
		public string Payload, Store;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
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
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		// For tests only: when set, the next purchase answers paid (ProcessPurchase) once.
		public static bool TestAnswerPaid;
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
		public AppStore appStore { get { return AppStore.NotSpecified; } }
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> m_Products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		/// <summary>
		/// The requested configuration type is ignored: a Store with no listener comes back, and
		/// its settings calls, such as SetPublicKey, have no effect.
		/// </summary>
		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)new Store(null); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener);
			store.products.all = builder.m_Products.ToArray();
			// Initialising never fails, even with no products; OnInitialized comes on a later
			// frame, and the one Store serves as both the controller and the extension provider.
			Store.Later(() => listener.OnInitialized(store, store));
		}
	}

	sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
	{
		readonly IStoreListener m_Listener;
		public ProductCollection products { get; } = new ProductCollection();
		public Store(IStoreListener listener) { m_Listener = listener; }

		public void InitiatePurchase(Product product, string payload)
		{
			if (StandardPurchasingModule.TestAnswerPaid)
			{
				StandardPurchasingModule.TestAnswerPaid = false;
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"fake\",\"Payload\":\"{\\\"json\\\":\\\"{}\\\",\\\"signature\\\":\\\"\\\"}\"}";
				Later(() => m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }));
				return;
			}
			Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " unpaid (no store)");
			Later(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
		}

		public void ConfirmPendingPurchase(Product product) { }
		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
		/// <summary>
		/// Restoring always answers false on a later frame, and nothing is restored.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) { Later(() => callback(false)); }
		public void SetPublicKey(string key) { }

		internal static void Later(Action a)
		{
			var go = new GameObject("UnityPurchasing");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			go.AddComponent<Answer>().m_Action = a;
		}

		sealed class Answer : MonoBehaviour
		{
			internal Action m_Action;
			void Update() { Destroy(gameObject); m_Action(); }
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
	public interface IStoreExtension { }
	public interface IStoreConfiguration { }
}

namespace UnityEngine.Purchasing.Security
{
	// Stands in for the generated class holding the store's public key: there is none.
	public static class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
