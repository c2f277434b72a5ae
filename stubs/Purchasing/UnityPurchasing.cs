// Stand-in for Unity IAP's UnityPurchasing and store interfaces: a store that answers every purchase unpaid, unless a test has set it to pay.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder.listProduct);
			// Initialization succeeds at once inside the call; Unity IAP reports it later, after
			// reaching the store.
			listener.OnInitialized(store, store);
		}
	}

	// 스토어 역할과 그 확장(애플 복원)을 함께 맡는다
	class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		// 이 스토어가 발행한 영수증 → 그 내용
		internal static Dictionary<string, IPurchaseReceipt> dictIssuedReceipt = new Dictionary<string, IPurchaseReceipt>();

		IStoreListener listener;

		public ProductCollection products { get; private set; }

		public StandInStore(IStoreListener listener, List<Product> listProduct)
		{
			this.listener = listener;
			products = new ProductCollection(listProduct);
		}

		public void InitiatePurchase(Product product)
		{
			// Unless a test sets the switch, each purchase fails as declined, where Unity IAP
			// would open the store's payment.
			if (!StandardPurchasingModule.bPayForTests)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}

			string strTransactionID = Guid.NewGuid().ToString("N");
			product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + strTransactionID + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
			dictIssuedReceipt[product.receipt] = new GooglePlayReceipt(product.definition.storeSpecificId, DateTime.Now, strTransactionID);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		// 소모성 상품뿐이라 복원할 구매가 없다
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(true);
		}
	}
}
