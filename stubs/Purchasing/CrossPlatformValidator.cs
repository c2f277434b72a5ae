// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): accepts only the receipts that the stand-in store issued.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }

		public GooglePlayReceipt(string strProductID, DateTime purchaseDate, string strTransactionID)
		{
			productID = strProductID;
			this.purchaseDate = purchaseDate;
			transactionID = strTransactionID;
		}
	}

	public class IAPSecurityException : Exception
	{
	}

	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[] { 0x47, 0x50, 0x54, 0x31 };
		}
	}

	public class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[] { 0x41, 0x50, 0x54, 0x31 };
		}
	}

	public class CrossPlatformValidator
	{
		/// <summary>
		/// Ignores both keys and the app ID, which Unity's validator uses for signature checks.
		/// </summary>
		public CrossPlatformValidator(byte[] arrGoogleTangle, byte[] arrAppleTangle, string strAppID)
		{
		}

		public IPurchaseReceipt[] Validate(string strReceipt)
		{
			IPurchaseReceipt receipt;
			// Looks up receipts this stub's store issued instead of verifying a signature.
			if (strReceipt == null || !StandInStore.dictIssuedReceipt.TryGetValue(strReceipt, out receipt))
				throw new IAPSecurityException();
			return new IPurchaseReceipt[] { receipt };
		}
	}
}
