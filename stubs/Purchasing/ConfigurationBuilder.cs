// Stand-in for Unity IAP's ConfigurationBuilder, IDs and store names: collects the products that the game adds.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
	}

	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class IDs : IEnumerable
	{
		// 스토어 이름 → 스토어 상품 ID
		internal Dictionary<string, string> dictStoreID = new Dictionary<string, string>();

		public void Add(string strID, params string[] arrStore)
		{
			foreach (string strStore in arrStore)
				dictStoreID[strStore] = strID;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return dictStoreID.GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		internal List<Product> listProduct = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		// 이 스토어는 구글 플레이 역할: 구글 플레이 ID가 없으면 상품 ID를 그대로 쓴다
		public ConfigurationBuilder AddProduct(string strID, ProductType eType, IDs storeIDs)
		{
			string strStoreID;
			if (!storeIDs.dictStoreID.TryGetValue(GooglePlay.Name, out strStoreID))
				strStoreID = strID;
			listProduct.Add(new Product(strID, strStoreID));
			return this;
		}
	}
}
