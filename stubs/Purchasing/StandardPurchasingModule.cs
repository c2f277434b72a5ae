// Stand-in for Unity IAP's StandardPurchasingModule and IPurchasingModule: the stand-in store, with a pay switch that only tests set.
namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : Extension.IPurchasingModule
	{
		// 테스트 전용: true면 구매가 결제되고 영수증이 발행된다. 게임 코드는 건드리지 않는다
		public static bool bPayForTests;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
