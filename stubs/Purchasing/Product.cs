// Stand-in for Unity IAP's Product and its parts: a product of the stand-in store, with the receipt of its last paid purchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }

		public bool availableToPurchase
		{
			get { return true; }
		}

		internal Product(string strID, string strStoreID)
		{
			definition = new ProductDefinition { id = strID, storeSpecificId = strStoreID };
			// Every product shows the fixed price "$0.99", where Unity IAP gives the price the
			// store reports.
			metadata = new ProductMetadata { localizedPriceString = "$0.99" };
		}
	}

	public class ProductCollection
	{
		List<Product> listProduct;

		internal ProductCollection(List<Product> listProduct)
		{
			this.listProduct = listProduct;
		}

		public Product WithID(string strID)
		{
			return listProduct.Find(x => x.definition.id == strID);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}
}
